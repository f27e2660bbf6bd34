/*
 * COM-visible description of one plugin method: its identifiers, name, prototype, argument count
 * limits and display flags.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("9F67C08B-1D10-4fad-AAEE-2DA70499FAED"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IComMethodInfo
	{
		short MethodID{get; set;}
		short MethodBase{get; set;}
		string Name{get; set;}
		string Prototype{get; set;}
		short  MinArgs{get; set;}
		short  MaxArgs{get; set;}		// -1 for unlimited args
		MethodFlags Flags{get; set;}
	}
}
