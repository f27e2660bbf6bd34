using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface {
	#region DataType
	/// <summary>
	/// The type of data contained in an IData.
	/// </summary>
	[GuidAttribute("C1B8477D-3561-4f45-B812-FAEC894C6C23")]
	public enum DataType
	{
		/// <summary>
		/// Invalid type.
		/// </summary>
		DTInvalid = 0,
		/// <summary>
		/// Data type is text.
		/// </summary>
		DTText,
		/// <summary>
		/// Data type is number.
		/// </summary>
		DTNumber,
		/// <summary>
		/// Data type is date.
		/// </summary>
		DTDate,
		/// <summary>
		/// Data type is time.
		/// </summary>
		DTTime,
		/// <summary>
		/// Data type is timestamp.
		/// </summary>
		DTTimeStamp,
		/// <summary>
		/// Data type is binary.
		/// </summary>
		DTBinary,
		/// <summary>
		/// Data type is boolean.
		/// </summary>
		DTBoolean
	}
	#endregion
	#region IData
	/// <summary>
	/// Summary description for Data.
	/// </summary>
	[GuidAttribute("7B67F319-0FDC-4975-ADD6-D89DA85B172A"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IData
	{
		
		// Data Type
		DataType DataType{get;}
		bool IsValid();
		void Clear();

		// Data accessors
		string AsText{get; set;}
		double AsNumber{get; set;}
		DateTime AsDate{get; set;}
		DateTime AsTime{get; set;}
		DateTime AsDateTime{get; set;}
		IBinaryData AsBinaryData{get; set;}
		bool AsBoolean{get; set;}
	}
	#endregion
	#region Data
	/// <summary>
	/// An implementation of IData.
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.None),
	Guid("0398F27E-446A-4986-A2E4-5170F4FC56F1")
	]
	public class Data : IData	{
		/// <summary>
		/// The DataType tag decides which of the fields below is meaningful. Setters overwrite only
		/// their own field, so old values stay stored in the others.
		/// </summary>
		DataType mDataType;
		string msText = "";
		double mnNumber;
		DateTime mdtDateTime;
		bool mbBoolean;
		IBinaryData mBinary;

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Data() {
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="value">Initial value of the Data.</param>
		public Data(object value) {
			// The type is matched on its full name, so subclasses are not matched. Image only
			// matches System.Drawing.Image and Bitmap exactly, and other Image subtypes fall
			// through to the IData check. A null value throws NullReferenceException.
			switch (value.GetType().ToString()) {
				case "System.String":
					AsText = Convert.ToString(value);
					break;
				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
				case "System.UInt16":
				case "System.UInt32":
				case "System.UInt64":
				case "System.Single":
				case "System.Double":
				case "System.Decimal":
					// Every numeric type is stored as a double, so Int64, UInt64 and Decimal
					// values can lose precision. For example, 2^53+1 comes back as 2^53.
					AsNumber = Convert.ToDouble(value);
					break;
				case "System.DateTime":
					// A DateTime is always stored as a timestamp, never as a date or a time.
					AsDateTime = (DateTime)value;
					break;
				case "System.Drawing.Image":
				case "System.Drawing.Bitmap":
					BinaryData bd = new BinaryData();
					BinaryData.AddImage(bd, (System.Drawing.Image)value);
					AsBinaryData = bd;
					break;
				case "System.Boolean":
					AsBoolean = Convert.ToBoolean(value);
					break;
				default:
					if (value is IData) {
						IData data = (IData)value;
						switch (data.DataType) {
							case DataType.DTText:
								AsText = data.AsText;
								break;
							case DataType.DTNumber:
								AsNumber = data.AsNumber;
								break;
							case DataType.DTDate:
								AsDate = data.AsDate;
								break;
							case DataType.DTTime:
								AsTime = data.AsTime;
								break;
							case DataType.DTTimeStamp:
								AsDateTime = data.AsDateTime;
								break;
							case DataType.DTBinary:
								// The binary object is shared with the source, not copied.
								AsBinaryData = data.AsBinaryData;
								break;
							case DataType.DTBoolean:
								AsBoolean = data.AsBoolean;
								break;
							// The type stays DTInvalid, which is also the default for a new Data.
							case DataType.DTInvalid:
								// leave it alone
								break;
						}
					}
					else {
						// Types not listed above, for example byte or char, end up here.
						throw new ArgumentException(string.Format("Cannot convert {0} to an IData.", value.ToString()));
					}
					break;
			}
		}
		#region Datatype
		/// <summary>
		/// Returns the type of the data stored in the class.
		/// <seealso cref="DotNet2FMInterface.DataType"/>
		/// </summary>
		public DataType DataType {
			get {
				return mDataType;
			}
		}
		#endregion

		#region IsValid
		/// <summary>
		/// Checks that the data type is not invalid.
		/// </summary>
		/// <returns>Boolean, true if the data type is not invalid.</returns>
		public bool IsValid() {
			return mDataType != DataType.DTInvalid;
		}
		#endregion

		#region Clear
		/// <summary>
		/// Clears the data.
		/// </summary>
		public void Clear() {
			// The number, date and boolean fields are not reset. Nothing can read them, because
			// the getters check the type first.
			mDataType = DataType.DTInvalid;
			msText = "";
			mBinary = null;
		}
		#endregion

		#region AsText
		/// <summary>
		/// Gets the textual value of the data. Setting this value also sets the DataType to DTText.
		/// </summary>
		public string AsText {
			get {
				switch (mDataType) {
					case DataType.DTText:
						return msText;
					case DataType.DTNumber:
						// Number and date text uses the current culture, so the output depends on
						// the user's locale.
						return mnNumber.ToString();
					case DataType.DTDate:
						return mdtDateTime.ToShortDateString();
					case DataType.DTTime:
						return mdtDateTime.ToShortTimeString();
					case DataType.DTTimeStamp:
						return mdtDateTime.ToString();
					case DataType.DTBinary:
						if (mBinary == null)
							return "Binary Data: <null>";
						else 
							return mBinary.ToString();
					case DataType.DTBoolean:
						return mbBoolean.ToString();
					default:
						return "";
				}
			}
			set {
				mDataType = DataType.DTText;
				msText = value;
			}
		}
		#endregion
		
		#region AsNumber
		/// <summary>
		/// Gets the numeric value of the data. Setting this value also sets the DataType to DTNumber.
		/// </summary>
		public double AsNumber {
			get {
				switch (mDataType) {
					case DataType.DTText:
						// Text that is not a number throws FormatException. Parsing also follows
						// the current culture, for example "1,5" in a comma-decimal locale.
						return double.Parse(msText);
					case DataType.DTNumber:
						return mnNumber;
					case DataType.DTBoolean:
						return mbBoolean ? 1 : 0;
					default:
						// Date, time, timestamp, binary and invalid values all read as 0.
						return 0;
				}
			}
			set {
				mDataType = DataType.DTNumber;
				mnNumber = value;
			}
		}
		#endregion
		
		#region AsDate
		/// <summary>
		/// Gets the date value of the data. Setting this value also sets the DataType to DTDate.
		/// </summary>
		public DateTime AsDate {
			get {
				switch (mDataType) {
					case DataType.DTText:
						// Text is parsed and then cut down to its date part. Text that cannot be
						// parsed throws FormatException.
						return DateTime.Parse(msText).Date;
					case DataType.DTDate:
					case DataType.DTTime:
					case DataType.DTTimeStamp:
						// A time value returns its underlying date part, which may be any date,
						// not a fixed day.
						return mdtDateTime.Date;
					default:
						return DateTime.MinValue;
				}
			}
			set {
				mDataType = DataType.DTDate;
				mdtDateTime = value;
			}
		}
		#endregion
		
		#region AsTime
		/// <summary>
		/// Gets the time value of the data. Setting this value also sets the DataType to DTTime.
		/// </summary>
		public DateTime AsTime {
			get {
				switch (mDataType) {
					case DataType.DTText:
						// The whole DateTime is returned, date included. Callers that want only
						// the time must read TimeOfDay.
						return DateTime.Parse(msText);
					case DataType.DTDate:
					case DataType.DTTime:
					case DataType.DTTimeStamp:
						return mdtDateTime;
					default:
						return DateTime.MinValue;
				}
			}
			set {
				mDataType = DataType.DTTime;
				mdtDateTime = value;
			}
		}
		#endregion
		
		#region AsDateTime
		/// <summary>
		/// Gets the time and date value of the data. Setting this value also sets the DataType to DTTimeStamp.
		/// </summary>
		public DateTime AsDateTime {
			get {
				switch (mDataType) {
					case DataType.DTText:
						return DateTime.Parse(msText);
					case DataType.DTDate:
					case DataType.DTTime:
					case DataType.DTTimeStamp:
						return mdtDateTime;
					default:
						return DateTime.MinValue;
				}
			}
			set {
				mDataType = DataType.DTTimeStamp;
				mdtDateTime = value;
			}
		}
		#endregion
		
		#region AsBinaryData
		/// <summary>
		/// Gets the binary data value of the data. Setting this value also sets the DataType to DTBinary.
		/// </summary>
		public IBinaryData AsBinaryData {
			get {
				#region 
				if (mDataType == DataType.DTBinary) {
					return mBinary;
				}
				#endregion
				return null;
			}
			set {
				mDataType = DataType.DTBinary;
				mBinary = value;
			}
		}
		#endregion
		
		#region AsBoolean
		/// <summary>
		/// Gets the boolean value of the data. Setting this value also sets the DataType to DTBoolean.
		/// </summary>
		public bool AsBoolean {
			get {
				switch (mDataType) {
					case DataType.DTText:
						// Only "True" or "False" (case-insensitive) are accepted. Other text, such
						// as "1" or "yes", throws FormatException.
						return bool.Parse(msText);
					case DataType.DTNumber:
						// Any nonzero number, including NaN, counts as true.
						return mnNumber != 0;
					case DataType.DTBoolean:
						return mbBoolean;
					default:
						return false;
				}
			}
			set {
				mDataType = DataType.DTBoolean;
				mbBoolean = value;
			}
		}
		#endregion

		/// <summary>
		/// Shows a string representation of the data, regardless of type.
		/// </summary>
		/// <returns>The data as a string.</returns>
		public override string ToString()
		{
			// Goes through AsText, so the result follows the current culture and never throws.
			return AsText;
		}
	}
	#endregion
	#region DataVector
	/// <summary>
	/// A representation of a list of IData used to exchange parameters between platform and plugin.
	/// </summary>
	[
	Guid("101C3680-3C3A-4dab-A294-4D5881339457"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class DataVector : IDataVector
	{
		/// <summary>
		/// Each item is an IData. The order is the order of the parameters the host sees.
		/// </summary>
		System.Collections.ArrayList maData = new System.Collections.ArrayList();
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public DataVector()
		{
		}

		/// <summary>
		/// Contructor. Paramters are converted to IData.
		/// </summary>
		/// <param name="parms">Any valid IData types, which will be stored in the list.</param>
		/// <remarks>Parameters are converted using Data Constructor.</remarks>
		public DataVector(params object[] parms) {
			int i = 0;
			foreach (object val in parms) {
				try {
					Data data = new Data(val);
					Add(data);
				}
				catch (Exception e) {
					// The failing parameter's zero-based index is appended, and conversion stops
					// at the first failure.
					throw new System.ArgumentException(e.Message + string.Format(" - in parameter {0}", i), e);
				}
				i++;
			}
		}

		#region Add
		/// <summary>
		/// Adds an IData to the list.
		/// </summary>
		/// <param name="data">The IData to add.</param>
		public void Add(IData data) {
			maData.Add(data);
		}
		#endregion
		
		#region Insert
		/// <summary>
		/// Inserts an IData into the list at the specified index, shuffling up all subsequent items.
		/// </summary>
		/// <param name="nIndex">The index to add the item at.</param>
		/// <param name="data">The IData to insert.</param>
		public void Insert(int nIndex, IData data) {
			maData.Insert(nIndex, data);
		}
		#endregion
		
		#region Count
		/// <summary>
		/// Gets the count of the items in the list.
		/// </summary>
		public int Count {
			get {
				return maData.Count;
			}
		}
		#endregion
		
		#region Index by []
		/// <summary>
		/// Accesses the items in the list like an array.
		/// </summary>
		public IData this[int nIndex] {
			get {
				// An out-of-range index throws ArgumentOutOfRangeException. An empty slot comes
				// back as null without an error.
				return (IData)maData[nIndex];
			}
		}
		#endregion

		#region RemoveAt
		/// <summary>
		/// Removes (deletes) an item from the list.
		/// </summary>
		/// <param name="nIndex">Index of the item to delete, shuffling down any subsequent items.</param>
		public void RemoveAt(int nIndex) {
			maData.RemoveAt(nIndex);
		}
		#endregion

		#region Clear
		/// <summary>
		/// Removes all the Items from the list.
		/// </summary>
		public void Clear() {
			maData.Clear();
		}
		#endregion
	}
	#endregion
}
