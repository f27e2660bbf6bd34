// A stand-in for the host application and its native plug-in, which can't run here. It does only
// their part: it creates ComPlugin, lists the methods as the host registers them, calls one as a
// calculation would, opens the preferences window and passes Init, Idle and Shutdown on. The
// host's calculation engine is not rebuilt: Evaluate gives back the expression as text.
using System;
using DotNet2FMInterface;

namespace Host
{
	class Program : IEnvironment
	{
		/// <summary>
		/// No arguments: lists the methods. NAME [ARG...]: calls a method. -p: opens the preferences.
		/// </summary>
		[STAThread]
		static int Main(string[] aArgs)
		{
			Program environment = new Program();
			ComPlugin plugin = new ComPlugin();
			plugin.Init(environment);
			int nExitCode = 0;
			if (aArgs.Length == 0) {
				for (int i = 0; i < plugin.ComMethodCount; i++) {
					IComMethodInfo mi = plugin.GetComMethodInfo(i);
					Console.WriteLine("{0}\t{1}\tMinArgs {2}, MaxArgs {3}", mi.MethodID, mi.Prototype, mi.MinArgs, mi.MaxArgs);
				}
			}
			else if (aArgs[0] == "-p") {
				plugin.Preferences();
			}
			else {
				nExitCode = Call(plugin, environment, aArgs);
			}
			plugin.Shutdown(environment);
			return nExitCode;
		}

		static int Call(ComPlugin plugin, Program environment, string[] aArgs)
		{
			string sName = aArgs[0];
			int nArgs = aArgs.Length - 1;
			for (int i = 0; i < plugin.ComMethodCount; i++) {
				IComMethodInfo mi = plugin.GetComMethodInfo(i);
				if (mi.Name != sName)
					continue;
				if (nArgs < mi.MinArgs || (mi.MaxArgs != -1 && nArgs > mi.MaxArgs)) {
					Console.WriteLine("{0} takes {1} to {2} arguments, not {3}.", sName, mi.MinArgs, mi.MaxArgs == -1 ? "any number of" : mi.MaxArgs.ToString(), nArgs);
					return 1;
				}
				int nIndex = plugin.GetComMethodIndex(mi.MethodID);
				object[] aParms = new object[nArgs];
				Array.Copy(aArgs, 1, aParms, 0, nArgs);
				Data result = new Data();
				bool bSucceeded = plugin.InvokeMethod(nIndex, environment, new DataVector(aParms), result);
				Console.WriteLine("{0}: {1}, {2}: {3}", sName, bSucceeded ? "succeeded" : "failed", result.DataType, result.AsText);
				plugin.Idle(environment);
				return bSucceeded ? 0 : 1;
			}
			Console.WriteLine("Unknown function: {0}", sName);
			return 1;
		}

		#region IEnvironment
		public int Evaluate(string sExpression, out IData result)
		{
			result = new Data(sExpression);
			return 0;
		}

		public int StartScript(string sFileName, string sScriptName, ScriptControl control, IData parameter)
		{
			Console.WriteLine("StartScript: file {0}, script {1}, control {2}, parameter {3}", sFileName, sScriptName, control, parameter);
			return 0;
		}
		#endregion
	}
}
