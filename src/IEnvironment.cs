/*
 * COM contract passed into plugin calls. It evaluates expressions into an IData and starts named
 * scripts in a file.
 */
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("DB7DE0D6-F764-47d3-9B48-3632CA1F8CEF"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnvironment
	{
		int Evaluate(string sExpression, out IData result);
		int StartScript(string sFileName, string sScriptName, ScriptControl control, IData parameter);
	}
}
