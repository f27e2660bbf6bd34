/*
 * COM-visible ordered list of IData values, used to pass parameters to InvokeMethod. Items are
 * read by position and can be inserted or removed at a position.
 */
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	/// <summary>
	/// Summary description for DataVector.
	/// </summary>
	[GuidAttribute("5EF005E0-6CDA-4ee6-AE94-79B35DD81038"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDataVector
	{
		void Add(IData data);

		void Insert(int nIndex, IData data);

		int Count
		{
			get;
		}

		IData this[int nIndex] 
		{
			get;
		}

		void RemoveAt(int nIndex);

		void Clear();
	}
}
