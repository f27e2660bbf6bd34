using System;
using System.Runtime.InteropServices;

namespace DotNet2FMInterface
{
	/// <summary>
	/// Same members as IComMethodInfo except MethodID and MethodBase, and carries no COM Guid.
	/// </summary>
	public interface IMethodInfo
	{
		string Name{get; set;}
		string Prototype{get; set;}
		short  MinArgs{get; set;}
		short  MaxArgs{get; set;}		// -1 for unlimited args
		MethodFlags Flags{get; set;}
	}

	/// <summary>
	/// Bit values meant to be OR-combined. There is no [Flags] attribute, so ToString shows
	/// combined values as numbers. DisplayInAllDialogs (0xFF00) covers every bit from 0x0100 to
	/// 0x8000 but not MayEvaluateOnServer (0x0001).
	/// </summary>
	[GuidAttribute("FDBB67F9-28A0-4c77-8B84-24EF4B188BD8")]
	public enum MethodFlags
	{
		/// <summary>
		/// For Methods; the method may choose to evaluate itself on the server in absence of a client.
		/// </summary>
		MayEvaluateOnServer = 	0x0001, 
        
		#region - FileMaker Standard Method Flags -
		/// <summary>
		/// For Methods and Functions; The method will be displayed in the Calculation dialog box. (or used as a script step)
		/// </summary>
		DisplayCalcFields = 	0x0100, 
        
		/// <summary>
		/// For Methods; The method will be displayed in the Specify Auto Entry Option dialog box.
		/// </summary>
		DisplayAutoEnter = 		0x0200, 

		/// <summary>
		/// For Methods; The method will be displayed in the Validation tab of the Options dialog box.
		/// </summary>
		DisplayValidation = 	0x0400, 

		/// <summary>
		/// Compatibility purposes only. Use flDisplayCalcFields instead
		/// For Methods &amp; Functions; Show this method in the custom function dialog box.
		/// </summary>
		DisplayCustomFunctions = 0x0800,

		/// <summary>
		/// For Methods; The method will be displayed in the Get(Privileges) dialog box
		/// </summary>
		DisplayPrivileges = 	0x1000,
		#endregion
		/// <summary>
		/// Reserved for future use (Methods)
		/// </summary>
		/// <remarks>Was DisplayEvaluateON</remarks>
		DisplayInFuture1 = 		0x2000, 
		/// <summary>
		/// Reserved for future use (Methods)
		/// </summary>
		/// <remarks>Was DisplayEvaluateOff</remarks>
		DisplayInFuture2 = 		0x4000, 
		/// <summary>
		/// This method will show in the Custom Format dialog in the scripting category
		/// </summary>
		DisplayGeneric = 		0x8000, 
		/// <summary>
		/// Show this method in every dialog box that supports method lists
		/// </summary>
		DisplayInAllDialogs = 	0xFF00 // don't use at the moment; Bug in Method Handling
	}
}
