using System.Collections.Generic;
using Microsoft.Win32;
using DotNet2FMInterface;
using Xunit;

// ComPlugin's settings, and the windows, are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DotNet2FMInterface.Tests
{
	/// <summary>
	/// Creates ComPlugin as the host does, and records what the plugins ask of the host.
	/// </summary>
	class TestHost : IEnvironment
	{
		/// <summary>
		/// The key that ComPlugin.GetSettingsRegKey opens.
		/// </summary>
		public const string SettingsKey = @"Software\calsaren\DotNet2FM";

		public List<string> Calls = new List<string>();

		public int Evaluate(string sExpression, out IData result)
		{
			Calls.Add(sExpression);
			result = new Data(sExpression);
			return 0;
		}

		public int StartScript(string sFileName, string sScriptName, ScriptControl control, IData parameter)
		{
			return 0;
		}

		/// <summary>
		/// Writes the settings that ComPlugin reads as it is created; Display Exceptions stays off,
		/// so that no traced exception opens a message box.
		/// </summary>
		public static ComPlugin NewComPlugin(string sTraceFile = "")
		{
			using (RegistryKey hKey = Registry.CurrentUser.CreateSubKey(SettingsKey)) {
				hKey.SetValue("DisplayExceptions", 0);
				hKey.SetValue("TraceFile", sTraceFile);
			}
			return new ComPlugin();
		}

		public static int IndexOf(ComPlugin plugin, string sName)
		{
			for (int i = 0; i < plugin.ComMethodCount; i++)
				if (plugin.GetComMethodInfo(i).Name == sName)
					return i;
			return -1;
		}
	}
}
