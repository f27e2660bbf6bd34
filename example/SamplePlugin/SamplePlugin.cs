/*
 * A plugin with three methods that the host calls by index. Add sums two numbers, Upper turns text
 * to capitals, and Evaluate hands an expression to the host's environment and returns its text.
 * The host publishes the methods from PluginID, MethodBase and the entries of maMethods, then
 * calls InvokeMethod with the same zero-based index. Idle only counts its calls, and Preferences
 * shows that count.
 */
using System;
using System.Windows.Forms;
using DotNet2FMInterface;

namespace SamplePlugin
{
	/// <summary>
	/// An example plugin: Sample_Add, Sample_Upper and Sample_Evaluate.
	/// </summary>
	public class SamplePlugin : IPlugin
	{
		/// <summary>
		/// Each entry's position is the index that InvokeMethod switches on, so reordering this
		/// array means reordering the cases too.
		/// </summary>
		MethodInfo[] maMethods = new MethodInfo[] {
			new MethodInfo("Add", "Add(number1; number2)", 2, 2, MethodFlags.DisplayCalcFields),
			new MethodInfo("Upper", "Upper(text)", 1, 1, MethodFlags.DisplayCalcFields),
			new MethodInfo("Evaluate", "Evaluate(expression)", 1, 1, MethodFlags.DisplayCalcFields)
		};
		int mnIdleCount;

		public string PluginID { get { return "Sample"; } }
		public short MethodBase { get { return 1000; } }
		public bool CanIdle { get { return true; } }
		public bool CanPreferences { get { return true; } }

		public void Init(IEnvironment environment)
		{
			Console.WriteLine("Sample plugin: Init");
		}

		public void Shutdown(IEnvironment environment)
		{
			Console.WriteLine("Sample plugin: Shutdown");
		}

		public void Idle(IEnvironment environment)
		{
			mnIdleCount++;
		}

		public void Preferences()
		{
			MessageBox.Show(string.Format("Idle has been called {0} times.", mnIdleCount), "Sample plugin");
		}

		public short MethodCount { get { return (short)maMethods.Length; } }

		public IMethodInfo GetMethodInfo(short nMethodIndex)
		{
			return maMethods[nMethodIndex];
		}

		public bool InvokeMethod(short nMethodIndex, IEnvironment environment, IDataVector parms, IData result)
		{
			switch (nMethodIndex) {
				case 0:
					result.AsNumber = parms[0].AsNumber + parms[1].AsNumber;
					return true;
				case 1:
					result.AsText = parms[0].AsText.ToUpper();
					return true;
				case 2:
					IData value;
					int nError = environment.Evaluate(parms[0].AsText, out value);
					result.AsText = value.AsText;
					// Succeeds only when the host's Evaluate returned error code 0.
					return nError == 0;
			}
			return false;
		}
	}
}
