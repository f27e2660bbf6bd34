/*
 * Supplies the plugins that the ComPlugin tests load. One shared base gives each plugin its ID,
 * method base, idle and preferences flags and method list. Broken fails in Init and Alpha and Beta
 * are valid. Each of the other six declares one method whose ID or argument counts break
 * ComPlugin's rules.
 */
using System;
using DotNet2FMInterface;

namespace TestPlugins
{
	/// <summary>
	/// The members of a test plugin. It does not implement IPlugin itself, so ComPlugin loads only
	/// the plugins below. Every call is reported to the environment, whose Evaluate the tests record.
	/// </summary>
	public class TestPluginBase
	{
		string msPluginID;
		short mnMethodBase;
		bool mbCanIdle, mbCanPreferences;
		/// <summary>
		/// Indexed by the plugin's own method index, which ComPlugin adds to mnMethodBase to form
		/// the method ID.
		/// </summary>
		MethodInfo[] maMethods;
		/// <summary>
		/// Set only by Init, so Report, and with it Shutdown, Idle and Preferences, needs Init to
		/// have run first.
		/// </summary>
		IEnvironment mEnvironment;

		public TestPluginBase(string sPluginID, short nMethodBase, bool bCanIdle, bool bCanPreferences, params MethodInfo[] aMethods)
		{
			msPluginID = sPluginID;
			mnMethodBase = nMethodBase;
			mbCanIdle = bCanIdle;
			mbCanPreferences = bCanPreferences;
			maMethods = aMethods;
		}

		protected static MethodInfo Method(string sName, short nMinArgs, short nMaxArgs)
		{
			// The prototype is the bare name plus "(...)"; ComPlugin puts the plugin ID in front,
			// giving for example Beta_Concat(...).
			return new MethodInfo(sName, sName + "(...)", nMinArgs, nMaxArgs, MethodFlags.DisplayCalcFields);
		}

		void Report(string sCall)
		{
			IData result;
			// The expression has the form ID.Call, such as Alpha.Init, which is the text the
			// tests' Calls list holds.
			mEnvironment.Evaluate(msPluginID + "." + sCall, out result);
		}

		public string PluginID { get { return msPluginID; } }
		public short MethodBase { get { return mnMethodBase; } }
		public bool CanIdle { get { return mbCanIdle; } }
		public bool CanPreferences { get { return mbCanPreferences; } }
		public short MethodCount { get { return (short)maMethods.Length; } }
		public IMethodInfo GetMethodInfo(short nMethodIndex) { return maMethods[nMethodIndex]; }

		public virtual void Init(IEnvironment environment)
		{
			mEnvironment = environment;
			Report("Init");
		}

		public void Shutdown(IEnvironment environment) { Report("Shutdown"); }
		public void Idle(IEnvironment environment) { Report("Idle"); }
		public void Preferences() { Report("Preferences"); }

		/// <summary>
		/// Concat joins its parameters' text; Throw throws.
		/// </summary>
		public bool InvokeMethod(short nMethodIndex, IEnvironment environment, IDataVector parms, IData result)
		{
			// The message names the plugin, and the trace test looks for it as "Thrown by Alpha".
			if (maMethods[nMethodIndex].Name == "Throw")
				throw new InvalidOperationException("Thrown by " + msPluginID);
			// Parameters are joined by their text: "a" and 2.5 give "a" followed by 2.5 as text,
			// and no parameters give empty text.
			string s = "";
			for (int i = 0; i < parms.Count; i++)
				s += parms[i].AsText;
			result.AsText = s;
			return true;
		}
	}

	// Loaded in this order: a plugin that throws in Init comes before the others.
	public class Broken : TestPluginBase, IPlugin
	{
		public Broken() : base("Broken", 300, true, false) { }
		public override void Init(IEnvironment environment)
		{
			// The base runs first so that the environment is stored and Broken.Init is reported
			// before the throw.
			base.Init(environment);
			throw new InvalidOperationException("Init failed");
		}
	}

	public class Alpha : TestPluginBase, IPlugin
	{
		/// <summary>
		/// Method IDs are 100, 101 and 102. Concat takes any number of arguments (max -1), and Nine
		/// sits at the upper limit of 9.
		/// </summary>
		public Alpha() : base("Alpha", 100, true, false, Method("Concat", 0, -1), Method("Throw", 0, 0), Method("Nine", 9, 9)) { }
	}

	public class Beta : TestPluginBase, IPlugin
	{
		public Beta() : base("Beta", 200, false, true, Method("Concat", 1, 2)) { }
	}

	// Its first id is Alpha's.
	public class Clash : TestPluginBase, IPlugin
	{
		/// <summary>
		/// 102 is Alpha's base 100 plus Nine's index 2.
		/// </summary>
		public Clash() : base("Clash", 102, false, false, Method("Concat", 0, 0)) { }
	}

	/// <summary>
	/// This plugin and the four after it use bases 400 to 440, which no other plugin uses, so only
	/// their argument counts break a rule.
	/// </summary>
	public class MinAboveMax : TestPluginBase, IPlugin
	{
		public MinAboveMax() : base("MinAboveMax", 400, false, false, Method("Concat", 2, 1)) { }
	}

	public class MinAbove9 : TestPluginBase, IPlugin
	{
		public MinAbove9() : base("MinAbove9", 410, false, false, Method("Concat", 10, -1)) { }
	}

	public class MaxAbove9 : TestPluginBase, IPlugin
	{
		public MaxAbove9() : base("MaxAbove9", 420, false, false, Method("Concat", 0, 10)) { }
	}

	public class MinBelow0 : TestPluginBase, IPlugin
	{
		public MinBelow0() : base("MinBelow0", 430, false, false, Method("Concat", -1, 1)) { }
	}

	public class MaxBelowMinus1 : TestPluginBase, IPlugin
	{
		public MaxBelowMinus1() : base("MaxBelowMinus1", 440, false, false, Method("Concat", 0, -2)) { }
	}
}
