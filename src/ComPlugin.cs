using System;
using System.Collections;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Text;
	
namespace DotNet2FMInterface {
	#region doc
	/// <summary>
	/// The namespace DotNet2FMInteface.
	/// </summary>
	/// <remarks>This namespace contains all the classes and types necessary 
	/// for writing plugins for DotNet2FM. It contains a base plugin to inherit from and 
	/// classes that implement all the interfaces needed by the platfrom.
	/// When you've finished coding your plugin, make sure you sign the assembly 
	/// with a strong name (in the AssemblyInfo.cs). To register your plugin with 
	/// DotNet2FM you must register it with a DotNet2FM user license key
	/// and include the registration dll in your project.
	/// </remarks>
	internal class NamespaceDoc {}
	#endregion

	#region ComPlugin
	/// <summary>
	/// Loads and calls dotnet plugins that are located int he DotnetPlugins folder.
	/// </summary>
	[
	Guid("252470A9-6F49-434a-8CC1-FED254B94C57"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class ComPlugin : IComPlugin
	{
		// so we can get a list of the possible methods
		// we use the LoadedMethod information which lets us determine a little 
		// more information about the method than the implementer of the plugin 
		// would otherwise reveal about the method.
		#region Private Variables
		ArrayList maPlugins = new ArrayList();
		/// <summary>
		/// Plugins and methods are kept in load order, and the position in this list is the
		/// internal index the host uses. Positions therefore stay stable only while nothing is
		/// removed.
		/// </summary>
		ArrayList maMethods = new ArrayList();
		/// <summary>
		/// Maps a method id (boxed short) to its LoadedMethod, so a duplicate id can be detected in
		/// one lookup while loading.
		/// </summary>
		Hashtable mhtMethods = new Hashtable();
		/// <summary>
		/// Starts at Verbose, so every Trace call is written, including the ones made before the
		/// registry settings are read.
		/// </summary>
		TraceLevel mTraceLevel = TraceLevel.Verbose;
		/// <summary>
		/// An empty value means messages go only to System.Diagnostics.Trace and no file is
		/// written.
		/// </summary>
		string msTraceFile = "";
		bool mbDisplayExceptions = true;
		#endregion

		#region Internals
		/// <summary>
		/// With bWritable the key is created first, so the open that follows cannot return null. A
		/// read-only open returns null when the key does not exist.
		/// </summary>
		internal RegistryKey GetSettingsRegKey(bool bWritable)
		{
			string sKey = @"Software\calsaren\DotNet2FM";

			RegistryKey hKey = null;
			#region
			if (bWritable) {
				Registry.CurrentUser.CreateSubKey(sKey).Close();
			}
			#endregion
			#region
			// This runs in both branches. When writable, it reopens the key that CreateSubKey just
			// made and closed.
			hKey = Registry.CurrentUser.OpenSubKey(sKey, bWritable);
			#endregion
			return hKey;
		}

		/// <summary>
		/// Messages above mTraceLevel are dropped before formatting, so arguments that would fail
		/// to format cause no error when filtered out.
		/// </summary>
		internal void Trace(TraceLevel level, string sFormat, params object[] aParams) {

			#region
			if (level <= mTraceLevel) {
				string sMessage = string.Format(sFormat, aParams);
				sMessage = DateTime.Now.ToString() + " " + sMessage;
				System.Diagnostics.Trace.WriteLine(sMessage);
				#region
				if (msTraceFile != "") {
					// The file is opened, appended to and closed on every message, so each line is
					// on disk even if the process dies. The cost is one open per trace line.
					StreamWriter file = new StreamWriter(msTraceFile, true, Encoding.Default);
					try {
						file.WriteLine(sMessage);
					}
					finally {
						file.Close();
					}
				}
				#endregion
			}
			#endregion
		}

		/// <summary>
		/// Builds one text from the exception and every inner exception, numbering them. For
		/// example, an exception with two nested inners gives "Inner Exception (level 1)" and
		/// "(level 2)" sections.
		/// </summary>
		private string TraceException(Exception ex)
		{
			string sMessage = ex.ToString();
			sMessage += "\r\n";
			sMessage += TraceIfReflectionTypeLoadException(ex);
			int level = 0;
			while (ex.InnerException != null) {
				level++;
				sMessage += "Inner Exception (level " + level.ToString() + "):\r\n";
				sMessage += ex.InnerException.ToString();
				sMessage += "\r\n";
				sMessage += TraceIfReflectionTypeLoadException(ex.InnerException);
				ex = ex.InnerException;
			}

			return sMessage;
		}

		/// <summary>
		/// A ReflectionTypeLoadException keeps the real causes in LoaderExceptions and not in
		/// InnerException, so they are expanded here, recursing through TraceException.
		/// </summary>
		private string TraceIfReflectionTypeLoadException(Exception ex)
		{
			if (ex is ReflectionTypeLoadException) { 
				ReflectionTypeLoadException refex = (ReflectionTypeLoadException)ex;
				string s = "Got a ReflectionTypeLoadException:\r\n";
				foreach (Exception subex in refex.LoaderExceptions) {
					s += TraceException(subex);
					s += "\r\n";
				}
				return s;
			}
			return "";
		}

		/// <summary>
		/// The exception text is passed as a "{0}" argument and not as the format string, so braces
		/// inside it cannot break string.Format.
		/// </summary>
		internal void Trace(TraceLevel level, Exception ex, string sFormat, params object[] aParams) {

			string sMessage = string.Format(sFormat, aParams);
			sMessage += "\r\n";
			sMessage += TraceException(ex);
			this.Trace(level, "{0}", sMessage);
			#region
			// This shows a modal box for every traced exception, which blocks the calling thread
			// until the user dismisses it.
			if (mbDisplayExceptions) {
				MessageBox.Show(sMessage, "DotNet2FM - Exception in  plugin");
			}
			#endregion
		}

		private void InitializeTrace() 
		{
			// Opened writable so the key exists on first run, and GetValue below then never runs
			// on null.
			RegistryKey hKeySettings = GetSettingsRegKey(true);
			msTraceFile = (string)hKeySettings.GetValue("TraceFile", "");
			// A DisplayExceptions value stored as a non-DWORD type would make this cast throw.
			// When the value is missing, the default is 1 and dialogs are on, as in the window.
			mbDisplayExceptions = (int)hKeySettings.GetValue("DisplayExceptions", 1) != 0;
			hKeySettings.Close();
			#region
			Trace(TraceLevel.Verbose, @"**********************************************************************************");
			Trace(TraceLevel.Trace, "Start of trace: {0}", DateTime.Now.ToString());
			Trace(TraceLevel.Verbose, @"**********************************************************************************");
			#endregion

		}
		#endregion

		#region Constructor and Loading Assemblies
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <remarks>Called by the plugin.</remarks>
		public ComPlugin()
		{
			// Tracing is set up before any load, so failures during loading go to the configured
			// file.
			InitializeTrace();
			#region
			try {
				// Plugins come from a DotNetPlugins folder under the host executable's directory,
				// not the directory of this assembly.
				string sPath = Application.StartupPath + @"\" + @"DotNetPlugins";
				Trace(TraceLevel.Trace, "Loading assemblies from: {0}", sPath);

				DirectoryInfo path = new DirectoryInfo(sPath);
				// A missing folder throws from GetFiles and is caught below, leaving no plugins
				// loaded. Each file is loaded on its own, so one bad DLL does not stop the others.
				foreach (FileInfo file in path.GetFiles("*.dll")) {
					LoadAssembly(file);
				}
				Trace(TraceLevel.Trace, "Finishing loading assemblies: {0}", sPath);
			}
			catch (Exception ex) {
				Trace(TraceLevel.Trace, ex, "Error loading assemblies");
			}
			#endregion
			CheckRegistered(null);
		}

		private void LoadAssembly(FileInfo file)
		{
			try {
				Trace(TraceLevel.Trace, "Loading assembly: {0}", file.FullName);
				// LoadFile loads by exact path into its own context, so the same assembly in two
				// files gives two separate copies.
				Assembly assembly = Assembly.LoadFile(file.FullName);
				#region
				if (assembly != null) {
					// GetTypes throws ReflectionTypeLoadException when a dependency cannot be
					// resolved, and then the whole assembly is skipped.
					Type[] aTypes = assembly.GetTypes();
					foreach (Type type in aTypes) {
						// don't pick up this class, otherwise we'll get into an infinite recursion
						#region
						if (type == GetType()) 
							continue;
						#endregion
						// try and get the IPlugin interface
						Type iPlugin = type.GetInterface("DotNet2FMInterface.IPlugin");
						#region
						if (iPlugin != null) {
							// The plugin type needs a public parameterless constructor. Without
							// one, ci is null and the Invoke call throws, which the catch below
							// logs.
							ConstructorInfo ci = type.GetConstructor(new Type[0]);

							IPlugin plugin = (IPlugin)ci.Invoke(new Object[0]);
							Trace(TraceLevel.Trace, "\tLoading plugin '{0}' from assembly: {1}", type.FullName, file.FullName);
							LoadPlugin(assembly, plugin);
						}
						#endregion
					}
				}
				#endregion
				Trace(TraceLevel.Trace, "Finishing loading assembly: {0}", file.FullName);
			}
			catch (Exception ex) {
				Trace(TraceLevel.Error, ex, "Error loading assembly: {0}", file.FullName);
			}
		}

		private void LoadPlugin(Assembly assembly, IPlugin plugin)
		{
			string sName = plugin.GetType().FullName;
			try {
				Trace(TraceLevel.Trace, "\tLoading plugin: {0}", sName);
				// The plugin is added before its methods are checked, so it still gets Init, Idle
				// and Shutdown calls even when one of its methods fails to load.
				maPlugins.Add(plugin);
				for (short i = 0; i < plugin.MethodCount; i++) {
					// A method's public id is the plugin's MethodBase plus its local index. For
					// example, base 100 with 3 methods gives ids 100, 101 and 102.
					short nMethodID = (short)(plugin.MethodBase + i);
					IMethodInfo mi = plugin.GetMethodInfo(i);
					ComMethodInfo comInfo = new ComMethodInfo(plugin.MethodBase, nMethodID, mi.Name, mi.Prototype, mi.MinArgs, mi.MaxArgs, mi.Flags);
					// The PluginID prefix keeps method names from different plugins apart, for
					// example "Xy_Foo".
					comInfo.Name = plugin.PluginID + "_" + comInfo.Name;
					comInfo.Prototype = plugin.PluginID + "_" + comInfo.Prototype;
					LoadedMethod method = new LoadedMethod(assembly, plugin, comInfo);
					
					// The key is a boxed short, which matches the key added below. A lookup with
					// an int of the same value would not find it.
					LoadedMethod methodPrevious = (LoadedMethod)mhtMethods[nMethodID];
					#region
					if (methodPrevious != null) {
						string sMessage = string.Format("'{0}' has conflicting method id:s with '{1}' and will not be loaded\r\n", mi.Name, methodPrevious.MethodInfo.Name);
						sMessage += string.Format("{0}: {1}\r\n", method.MethodInfo.Name, method.MethodInfo.MethodID);
						sMessage += string.Format("{0}: {1}\r\n", methodPrevious.MethodInfo.Name, methodPrevious.MethodInfo.MethodID);
						// A conflict aborts the rest of this plugin's methods, but methods already
						// added from it stay loaded.
						throw new Exception(sMessage);
					}
					#endregion
					
					ValidateMethod(mi);

					maMethods.Add(method);
					mhtMethods.Add(comInfo.MethodID, method);
					Trace(TraceLevel.Trace, "\t\tMethod loaded: {0}", comInfo.Prototype);
				}
				Trace(TraceLevel.Trace, "\tFinishing loading plugin: {0}", sName);
			}
			catch (Exception ex) {
				Trace(TraceLevel.Error, ex, "Error loading plugin: {0}", sName);
			}
		}

		/// <summary>
		/// The argument count must be 0–9. MaxArgs of -1 means no upper limit, so the Min/Max
		/// comparison is skipped in that case.
		/// </summary>
		private void ValidateMethod(IMethodInfo mi)
		{
			#region
			if (mi.MaxArgs != -1 && mi.MinArgs > mi.MaxArgs) {
				throw new Exception(string.Format("MinArgs > MaxArgs for method: {0}", mi.Name));
			}
			if (mi.MinArgs > 9) {
				throw new Exception(string.Format("MinArgs > 9 for method: {0}", mi.Name));
			}

			if (mi.MaxArgs > 9) {
				throw new Exception(string.Format("MaxArgs > 9 for method: {0}", mi.Name));
			}

			if (mi.MinArgs < 0) {
				throw new Exception(string.Format("MinArgs < 0 for method: {0}", mi.Name));
			}

			if (mi.MaxArgs < -1) {
				throw new Exception(string.Format("MaxArgs < -1 for method: {0}", mi.Name));
			}
			#endregion

			#region
			if (DotNet2FMRegisterInfo.RegInfoClient.IsRegistered && (mi.Flags & MethodFlags.MayEvaluateOnServer) == MethodFlags.MayEvaluateOnServer) {
				throw new Exception(string.Format("MayEvaluateOnServer was specified without the server version of NotNet2FM in method: {0}", mi.Name));
			}
			#endregion
		}
		#endregion

		#region CheckRegistered
		static DateTime mdtLastDisplayed = DateTime.MinValue;
		DateTime LastDisplayed 	{
			get {
				return mdtLastDisplayed;
			}
			set {
				mdtLastDisplayed = value;
			}
		}
		
		/// <summary>
		/// This always returns true. At most it warns, so it never blocks a call.
		/// </summary>
		private bool CheckRegistered(IComMethodInfo mi) 
		{
			#region
			if (mi != null && DotNet2FMRegisterInfo.RegInfoClient.IsRegistered && (mi.Flags & MethodFlags.MayEvaluateOnServer) == MethodFlags.MayEvaluateOnServer) {
				MessageBox.Show(string.Format("MayEvaluateOnServer was specified without the server version of NotNet2FM in method: {0}", mi.Name));
			}
			#endregion
			return true;
		}
		#endregion

		#region IComPlugin functions
		#region ComMethodCount
		/// <summary>
		/// The number of methods that reside in the assemblies.
		/// </summary>
		/// <remarks>Called by DotNet2FM.</remarks>
		public int ComMethodCount {
			get {
				return maMethods.Count;
			}
		}
		#endregion
		
		#region GetComMethodIndex
		/// <summary>
		/// Gets the index for the method that corresponds to the unique id.
		/// </summary>
		/// <remarks>
		/// The id's of the methods are assigned by the plugins and must be unique.
		/// The index of the method is the index of the method in the array of methods.
		/// Called by DotNet2FM.
		/// </remarks>
		/// <param name="nMethodID"></param>
		/// <returns></returns>
		public int GetComMethodIndex(short nMethodID) 
		{
			// A linear search, so it costs O(n) per call. It returns -1 when the id is unknown.
			for (int i = 0; i < maMethods.Count; i++) {
				LoadedMethod method = (LoadedMethod)maMethods[i];
				#region
				if (method.MethodInfo.MethodID == nMethodID) {
					return i;
				}
				#endregion
			}
			return -1;
		}
		#endregion
		
		#region GetComMethodInfo
		/// <summary>
		/// Gets the method information by the internal index (not the method id).
		/// </summary>
		/// <remarks>Called by DotNet2FM.</remarks>
		/// <param name="nComMethodIndex"></param>
		/// <returns></returns>
		public IComMethodInfo GetComMethodInfo(int nComMethodIndex) 
		{
			// An index outside 0..ComMethodCount-1 throws ArgumentOutOfRangeException, which is
			// not caught here.
			LoadedMethod method = (LoadedMethod)maMethods[nComMethodIndex];
			return method.MethodInfo;
		}
		#endregion
		
		#region InvokeMethod
		/// <summary>
		/// Invokes the plugin's method and passes the parameters and receives the result.
		/// </summary>
		/// <param name="nComMethodIndex">The index used to call GetComMethodInfo.</param>
		/// <param name="environment">Provides FileMaker environment information.</param>
		/// <param name="parms">The parameters passed by the user.</param>
		/// <param name="result">The data who's valaue will be passed back to the user.</param>
		/// <returns>The boolean success state of the method.</returns>
		/// <remarks>Called by DotNet2FM.</remarks>
		public bool InvokeMethod(int nComMethodIndex, IEnvironment environment, IDataVector parms, IData result)
		{
			try {
				LoadedMethod method = (LoadedMethod)(maMethods[nComMethodIndex]);
				#region
				if (method != null) {
					#region
					if (CheckRegistered(method.MethodInfo)) {
						try {
							// Turns the public id back into the plugin-local index that was used
							// at load time. For example, 101 - 100 gives 1.
							short nMethodIndex = (short)(method.MethodInfo.MethodID - method.MethodInfo.MethodBase);
							Trace(TraceLevel.Trace, "Plugin.InvokeMethod begin: {0}", method.MethodInfo.Name);
							bool bResult = method.Plugin.InvokeMethod(nMethodIndex, environment, parms, result);
							Trace(TraceLevel.Trace, "Plugin.InvokeMethod end: {0}, Result: {1}", method.MethodInfo.Name, bResult);
							return bResult;
						}
						catch (Exception ex) {
							Trace(TraceLevel.Error, ex, "Exception when invoking method: {0}", method.MethodInfo.Name);
						}
					}
					#endregion
					else{
						Trace(TraceLevel.Error, "Method not found, internal index: {0}", nComMethodIndex);
					}
				}
				#endregion
			}
			catch (Exception ex) {
				Trace(TraceLevel.Error, ex, "Exception when calling InvokeMethod for method id: {0}", nComMethodIndex);
			}
			return false;
		}
		#endregion

		#region Init
		/// <summary>
		/// Initilises all the plugins.
		/// </summary>
		/// <param name="environment">The environment the plugin is running in.</param>
		public void Init(IEnvironment environment) 
		{
			// Each plugin is guarded on its own, so one failing Init does not skip the plugins
			// after it.
			foreach (IPlugin plugin in maPlugins) {
				try {
					Trace(TraceLevel.Trace, "Plugin.Init begin: {0}", plugin.PluginID);
					plugin.Init(environment);
					Trace(TraceLevel.Trace, "Plugin.Init end: {0}", plugin.PluginID);
				}
				catch (Exception ex) {
					Trace(TraceLevel.Error, ex, "Exception when calling Init for plugin: {0}", plugin.PluginID);
				}
			}
		}
		#endregion

		#region Shutdown
		/// <summary>
		/// Shuts down all the plugins.
		/// </summary>
		/// <remarks>Called by DotNet2FM when the currentFile quits.</remarks>
		/// <param name="environment">The environment the plugin is running in.</param>
		public void Shutdown(IEnvironment environment)
		{
			foreach (IPlugin plugin in maPlugins) {
				try {
					Trace(TraceLevel.Trace, "Plugin.Shutdown begin: {0}", plugin.PluginID);
					plugin.Shutdown(environment);
					Trace(TraceLevel.Trace, "Plugin.Shutdown end: {0}", plugin.PluginID);
				}
				catch (Exception ex) {
					Trace(TraceLevel.Error, ex, "Exception when calling Shutdown for plugin: {0}", plugin.PluginID);
				}
			}
		}
		#endregion

		#region Idle
		/// <summary>
		/// Provides an idle loop for plugins to periodically be called on.
		/// </summary>
		/// <param name="environment">The environment the plugin is running in.</param>
		/// <remarks>Called by DotNet2FM after a method is called, after a period of inactivity.</remarks>
		public void Idle(IEnvironment environment)
		{
			foreach (IPlugin plugin in maPlugins) {
				// If reading CanIdle throws, the value stays false and that plugin's Idle is
				// skipped for this round.
				bool canIdle = false;
				try {
					canIdle = plugin.CanIdle;
				}
				catch (Exception ex) {
					Trace(TraceLevel.Error, ex, "Exception when calling CanIdle for plugin: {0}", plugin.PluginID);
				}
				#region
				if (canIdle) {
					try {
						plugin.Idle(environment);
					}
					catch (Exception ex) {
						Trace(TraceLevel.Error, ex, "Exception when calling Idle for plugin: {0}", plugin.PluginID);
					}
				}
				#endregion
			}
		}
		#endregion

		#region Preferences
		/// <summary>
		/// Shows the preferences for the plugin.
		/// </summary>
		/// <remarks>Cyalled by DotNet2FM when a plugin wants to show a preferences dialog.</remarks>
		public void Preferences()
		{
			// The form gets the live lists, not copies, so changes it makes affect this instance.
			PreferencesForm form = new PreferencesForm(maPlugins, maMethods);
			form.ComPlugin = this;
			form.ShowDialog();
		}
		#endregion
		#endregion
	}
	#endregion

	#region ComMethodInfo
	/// <summary>
	/// Information about the method (COM exposable).
	/// </summary>
	/// <remarks>Used by DotNetFMRegistration.</remarks>
	[
	ClassInterface(ClassInterfaceType.None),
	Guid("FE073B37-9EF0-4af4-A5E7-959CE7EE7044")
	]
	public class ComMethodInfo : IComMethodInfo
	{
		short mnMethodID;
		short mnMethodBase;
		string msName;
		string msPrototype;
		short mnMinArgs;
		short mnMaxArgs;
		MethodFlags mnFlags;

		/// <summary>
		/// Default Contructor.
		/// </summary>
		/// <remarks>Not used.</remarks>
		public ComMethodInfo()
		{
		}

		/// <summary>
		/// Creates and initialises a new method information.
		/// </summary>
		/// <param name="nMethodBase">The base method id of the plugin.</param>
		/// <param name="nMethodID">The unique method id for the plugin method.</param>
		/// <param name="sName">The name of the method.</param>
		/// <param name="sPrototype">The prototype of the method.</param>
		/// <param name="nMinArgs">The minimum number of arguments accepted by the method.</param>
		/// <param name="nMaxArgs">The maximum number of argumetns accepted by the method.</param>
		/// <param name="nFlags">The MethodFlags, which describe what the methods can do.</param>
		/// <remarks>Used by ComPlugin.</remarks>
		public ComMethodInfo(short nMethodBase, short nMethodID, string sName, string sPrototype, short nMinArgs, short nMaxArgs, MethodFlags nFlags)
		{
			mnMethodBase = nMethodBase;
			mnMethodID = nMethodID;
			msName = sName;
			msPrototype = sPrototype;
			mnMinArgs = nMinArgs;
			mnMaxArgs = nMaxArgs;
			mnFlags = nFlags;
		}
		#region IComMethodInfo
		/// <summary>
		/// The unique method ID.
		/// </summary>
		public short MethodID	{
			get {
				return mnMethodID;
			}
			set {
				mnMethodID = value;
			}
		}

		/// <summary>
		/// The base method ID for the plugin.
		/// </summary>
		public short MethodBase	{
			get {
				return mnMethodBase;
			}
			set {
				mnMethodBase = value;
			}
		}

		/// <summary>
		/// The name of the method.
		/// </summary>
		public string Name		{
			get {
				return msName;
			}
			set {
				msName = value;
			}
		}

		/// <summary>
		/// The protopye of the method.
		/// </summary>
		public string Prototype	{
			get {
				return msPrototype;
			}
			set {
				msPrototype = value;
			}
		}

		/// <summary>
		/// The minimum number of arguments accepted by the method.
		/// </summary>
		public short MinArgs	{
			get {	
				return mnMinArgs;
			}
			set {
				mnMinArgs = value;
			}
		}

		/// <summary>
		/// The maximum number of arguments accepted by the method.
		/// </summary>
		public short MaxArgs	{
			get {
				return mnMaxArgs;
			}
			set {
				mnMaxArgs = value;
			}
		}

		/// <summary>
		/// The flags assigned to the method.
		/// </summary>
		public MethodFlags Flags	{
			get {
				return mnFlags;
			}
			set {
				mnFlags = value;
			}
		}
		#endregion
	}
	#endregion

	#region LoadedMethod
	/// <summary>
	/// Contains information about methods loaded into the plugin.
	/// </summary>
	internal class LoadedMethod	{
		/// <summary>
		/// Keeps the source assembly next to the plugin instance that defines the method.
		/// </summary>
		Assembly mAssembly;
		IPlugin mPlugin;
		IComMethodInfo mMethodInfo;

		public LoadedMethod(Assembly assembly, IPlugin plugin, IComMethodInfo methodInfo) {
			mAssembly = assembly;
			mPlugin = plugin;
			mMethodInfo = methodInfo;
		}

		public Assembly Assembly 	{
			get {
				return mAssembly;
			}
		}

		public IPlugin Plugin 		{
			get {
				return mPlugin;
			}
		}

		public IComMethodInfo MethodInfo	{
			get {
				return mMethodInfo;
			}
		}
	}
	#endregion
}
