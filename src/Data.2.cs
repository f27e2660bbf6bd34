using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("C1B8477D-3561-4f45-B812-FAEC894C6C23")]
	public enum DataType
	{
		DTInvalid, DTText, DTNumber, DTDate, DTTime, DTTimeStamp, DTBinary, DTBoolean
	}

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
}
