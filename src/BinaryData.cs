/*
 * Holds an ordered list of entries, each pairing a four-character type tag with a byte buffer,
 * behind the COM-visible IBinaryData interface. Callers find an entry's position with GetIndex and
 * then read its tag, size or bytes by that index. Entries are matched by the tag's AsString text,
 * so the first entry with that text wins. Two static helpers move pictures in and out: GetImage
 * decodes a JPEG or GIFf entry, and AddImage appends a JPEG encoding.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace DotNet2FMInterface
{
	/// <summary>
	/// Summary description for BinaryData.
	/// </summary>

	[GuidAttribute("D08C533F-3F1F-4b08-9021-DAC2D2A1A395"),
	ClassInterface(ClassInterfaceType.None)]
	public class BinaryData : IBinaryData
	{
		private class DataItem
		{
			public IQuadChar DataType;
			public byte[] Buffer;
		}

		private ArrayList maDataItems = new ArrayList();

		public BinaryData()
		{
		}

		public int Count
		{
			get {return maDataItems.Count;}
		}
		public int GetIndex(IQuadChar dataType)
		{
			for (int i = 0; i < maDataItems.Count; i++)
			{
				DataItem di = (DataItem)maDataItems[i];
				// Compares the text rather than the objects, so a new QuadChar with the same
				// characters finds the entry.
				if (dataType.AsString() == di.DataType.AsString())
				{
					return i;
				}
			}

			return -1;	// not found
		}

		public IQuadChar GetType(int nIndex)
		{
			DataItem di = (DataItem)maDataItems[nIndex];
			return di.DataType;
		}

		public int GetSize(int nIndex)
		{
			DataItem di = (DataItem)maDataItems[nIndex];
			// Add accepts a null buffer, and such an entry reports size 0 here.
			if(di.Buffer != null)
				return di.Buffer.Length;
			else
				return 0; // no data
		}

		public byte[] GetData(int nIndex)
		{
			DataItem di = (DataItem)maDataItems[nIndex];
			return di.Buffer;
		}

		public void Add(IQuadChar dataType, byte[] buffer)
		{
			DataItem di = new DataItem();
			di.DataType = dataType;
			di.Buffer = buffer;
			// Appends without checking the tag, so duplicates can exist; GetIndex and Remove only
			// ever reach the first of them.
			maDataItems.Add(di);
		}

		public bool Remove(IQuadChar dataType)
		{
			int nIndex = GetIndex(dataType);
			if (nIndex > -1)
			{
				// Only the first match is removed, and every later entry's index drops by one.
				maDataItems.RemoveAt(nIndex);
				return true;
			}
			return false;
		}

		public void RemoveAll()
		{
			maDataItems.Clear();
		}

		//////////////////////
		// HELPER FUNCTIONS //
		//////////////////////

		public static Image GetImage(IBinaryData binary)
		{
			// Find any valid image data
			byte[] imgBuffer = null;
			QuadChar jpeg = new QuadChar("JPEG");
			if(binary.GetIndex(jpeg) != -1)
				imgBuffer = binary.GetData(binary.GetIndex(jpeg));
			QuadChar gif = new QuadChar("GIFf");
			// Checked after JPEG, so when both entries exist the GIF bytes replace the JPEG ones.
			if(binary.GetIndex(gif) != -1)
				imgBuffer = binary.GetData(binary.GetIndex(gif));

			Image img = null;
			if(imgBuffer != null)
			{
				MemoryStream memoryStream = new MemoryStream(imgBuffer);
				// The stream is left open: the image reads from it for as long as the image lives.
				img = Image.FromStream(memoryStream);
			}
			return img;
		}

		public static void AddImage(IBinaryData binary, Image img)
		{
			// Add the JPEG
			QuadChar qc = new QuadChar("JPEG");
			MemoryStream memoryStream = new MemoryStream();
			img.Save(memoryStream, ImageFormat.Jpeg);
			// Always adds a new entry; an existing JPEG entry stays first, so GetImage keeps
			// returning the older picture.
			binary.Add(qc, memoryStream.ToArray());
		}

		public override string ToString()
		{
			string s = "Binary Data: \r\n";
			foreach (DataItem di in maDataItems)
			{
				// Entries with a null buffer are listed with size 0.
				s += string.Format("DataType: '{0}', DataSize: {1}\r\n", di.DataType.ToString(), di.Buffer != null ? di.Buffer.Length : 0);
			}
			return s;
		}
	}
}
