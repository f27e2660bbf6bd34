/*
 * COM contract for a four-character tag. BinaryData matches tags by their AsString text.
 */
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("3A1EC3CB-E12D-41e5-802D-3B7AE475D2C3"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IQuadChar
	{
		char this[int nIndex]
		{
			get;
			set;
		}
		string AsString();
	}
}
