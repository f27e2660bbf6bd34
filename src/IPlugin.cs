namespace DotNet2FMInterface
{
	/// <summary>
	/// Summary description for IPlugin.
	/// </summary>
	public interface IPlugin
	{
		string PluginID{get;}
		short MethodBase{get;}

		bool CanIdle{get;}
		bool CanPreferences{get;}
		// replace the constructor
		void Init(IEnvironment environment);
		void Shutdown(IEnvironment environment);
		void Idle(IEnvironment environment);
		void Preferences();

		// method exchange
		short MethodCount{get;}
		/// <summary>
		/// Indexes here are short, while IComPlugin uses int.
		/// </summary>
		IMethodInfo GetMethodInfo(short nMethodIndex);
		bool InvokeMethod(short nMethodIndex, IEnvironment environment,IDataVector parms, IData result);
	}
}
