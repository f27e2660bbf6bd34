/*
 * Checks how Data converts between text, number, boolean and date, and how its constructor picks a
 * type. Also checks DataVector's refusal of unsupported values and BinaryData's list of typed byte
 * items with its image helpers. Encode supplies real encoded image bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DotNet2FMInterface;
using Xunit;

namespace DotNet2FMInterface.Tests
{
	public class DataTests
	{
		[Fact]
		public void GettersConvertTheStoredType()
		{
			Data data = new Data();
			data.AsText = "12";
			Assert.Equal(12, data.AsNumber);
			data.AsText = "not a number";
			// Text is parsed when it is read, so a bad value surfaces as FormatException from the
			// getter and not from the setter.
			Assert.Throws<FormatException>(() => data.AsNumber);
			data.AsNumber = 3;
			Assert.Equal("3", data.AsText);
			Assert.Equal(DataType.DTNumber, data.DataType);

			// Numbers map to booleans by zero or not zero, so -2 reads as true. Text must be a
			// word such as TRUE, so "1" is refused.
			data.AsNumber = 0;
			Assert.False(data.AsBoolean);
			data.AsNumber = -2;
			Assert.True(data.AsBoolean);
			data.AsText = "TRUE";
			Assert.True(data.AsBoolean);
			data.AsText = "1";
			Assert.Throws<FormatException>(() => data.AsBoolean);
			data.AsBoolean = true;
			Assert.Equal(1, data.AsNumber);

			// After Clear the value is invalid, yet the getters give empty text and zero instead
			// of throwing.
			data.Clear();
			Assert.False(data.IsValid());
			Assert.Equal("", data.AsText);
			Assert.Equal(0, data.AsNumber);
		}

		[Fact]
		public void ConstructorPicksTheTypeFromTheValue()
		{
			Assert.Equal(DataType.DTText, new Data("x").DataType);
			Assert.Equal(7, new Data((short)7).AsNumber);
			DateTime dt = new DateTime(2024, 5, 6, 7, 8, 9);
			Assert.Equal(DataType.DTTimeStamp, new Data(dt).DataType);
			Assert.Equal(dt, new Data(dt).AsDateTime);
			Assert.True(new Data(false).IsValid());

			Data image = new Data(new Bitmap(3, 2));
			Assert.Equal(DataType.DTBinary, image.DataType);
			// A Bitmap becomes a binary value whose first item is of type JPEG.
			Assert.Equal(0, image.AsBinaryData.GetIndex(new QuadChar("JPEG")));

			Data copy = new Data(new Data(4.0));
			Assert.Equal(DataType.DTNumber, copy.DataType);
			Assert.Equal(4, copy.AsNumber);

			Assert.Throws<ArgumentException>(() => new Data((byte)1));
			// The char sits at zero-based position 2, and the message ends with that position.
			ArgumentException ex = Assert.Throws<ArgumentException>(() => new DataVector("a", 1, 'c'));
			Assert.EndsWith(" - in parameter 2", ex.Message);
			Assert.Equal(2, new DataVector("a", 1).Count);
		}

		static byte[] Encode(int nSize, ImageFormat format)
		{
			using (Bitmap bitmap = new Bitmap(nSize, nSize))
			using (MemoryStream stream = new MemoryStream()) {
				bitmap.Save(stream, format);
				return stream.ToArray();
			}
		}

		[Fact]
		public void BinaryDataKeepsItemsByType()
		{
			BinaryData binary = new BinaryData();
			binary.Add(new QuadChar("FILE"), new byte[] { 1, 2, 3 });
			binary.Add(new QuadChar("SIZE"), null);
			Assert.Equal(2, binary.Count);
			// Items keep the order they were added in, and a null array is kept with size 0.
			// Removing FILE moves SIZE from index 1 to 0.
			Assert.Equal(1, binary.GetIndex(new QuadChar("SIZE")));
			Assert.Equal(-1, binary.GetIndex(new QuadChar("JPEG")));
			Assert.Equal(3, binary.GetSize(0));
			Assert.Equal(0, binary.GetSize(1));
			Assert.True(binary.Remove(new QuadChar("FILE")));
			Assert.False(binary.Remove(new QuadChar("FILE")));
			Assert.Equal("SIZE", binary.GetType(0).AsString());
		}

		[Fact]
		public void ImageHelpersStoreJpegAndPreferGif()
		{
			BinaryData binary = new BinaryData();
			BinaryData.AddImage(binary, new Bitmap(5, 4));
			Assert.Equal(new Size(5, 4), BinaryData.GetImage(binary).Size);

			// Once a GIF item is present, GetImage decodes it instead of the JPEG, so the size
			// goes from 5 by 4 to 8 by 8.
			binary.Add(new QuadChar("GIFf"), Encode(8, ImageFormat.Gif));
			Assert.Equal(new Size(8, 8), BinaryData.GetImage(binary).Size);
			Assert.Null(BinaryData.GetImage(new BinaryData()));
		}

		[Fact]
		public void QuadCharPadsAndCutsToFourCharacters()
		{
			Assert.Equal("AB  ", new QuadChar("AB").AsString());
			Assert.Equal("ABCD", new QuadChar("ABCDEF").ToString());
		}
	}
}
