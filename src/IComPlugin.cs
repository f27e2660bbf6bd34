/*
 * COM contract for a plugin. The host lists methods by index, maps a method ID to its index, then
 * invokes the method with an environment, parameters and a result object, around the Init, Idle
 * and Shutdown calls.
 */
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("ADEEF13F-CCE5-4d0d-885E-0E47746C8CBF"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IComPlugin
	{
		// method exchange
		int ComMethodCount{get;}
		IComMethodInfo GetComMethodInfo(int nComMethodIndex);
		int GetComMethodIndex(short nMethodID);
		bool InvokeMethod(int nComMethodIndex, IEnvironment environment, IDataVector parms, IData result);

		// replace the constructor
		void Init(IEnvironment environment);
		void Shutdown(IEnvironment environment);
		void Idle(IEnvironment environment);
		void Preferences();
	}
}
