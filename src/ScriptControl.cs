/*
 * Values for the control argument of StartScript, numbered 0 to 3.
 */
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	[GuidAttribute("793EC26B-001D-4e80-B8AD-6C4E09E5962A")]
	public enum ScriptControl
	{
		SCHalt	= 0,
		SCExit	= 1,
		SCResume = 2,
		SCPause = 3
	}
}
