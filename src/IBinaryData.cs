/*
 * COM contract for a collection of tagged byte buffers. GetIndex returns -1 when a tag is missing,
 * so call it before using the index-based getters.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	/// <summary>
	/// Summary description for BinaryData.
	/// </summary>
	[GuidAttribute("124D4BB2-EE16-4131-9292-0F27FFB86AE7"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

	public interface IBinaryData
	{
		int Count{get;}
		int GetIndex(IQuadChar dataType);
		IQuadChar GetType(int nIndex);
		int GetSize(int nIndex);
		Byte[] GetData(int nIndex);
		void Add(IQuadChar dataType, byte[] buffer);
		bool Remove(IQuadChar dataType);
		void RemoveAll();
	}
}
