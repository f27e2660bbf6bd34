/*
 * Drives the preferences window and ComPlugin's message windows with a timer that works on them
 * while they are open. Checks the results in the grids, the host's recorded calls, the registry
 * settings and the trace file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Win32;
using DotNet2FMInterface;
using Xunit;

namespace DotNet2FMInterface.Tests
{
	public class PreferencesTests
	{
		/// <summary>
		/// Runs bWork on each window that opens during bOpen, then closes that window.
		/// </summary>
		static void WhenOpen(Action bOpen, Action<Form> bWork)
		{
			Exception failure = null;
			// A Windows Forms timer ticks on the message loop, so it fires only while bOpen runs
			// one, as a modal window does. Every 100 ms it handles and closes each open form.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				// The forms are copied first because Close removes them from OpenForms during the
				// loop.
				foreach (Form form in new System.Collections.ArrayList(Application.OpenForms)) {
					try {
						bWork(form);
					}
					catch (Exception ex) {
						// A failure thrown inside the tick would land in the message loop. So it
						// is kept here and rethrown after bOpen returns, with its original stack
						// trace.
						failure = ex;
					}
					form.Close();
				}
			};
			timer.Start();
			bOpen();
			timer.Dispose();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}

		static T Find<T>(Form form, string sName) where T : Control
		{
			// Searches child controls at any depth; a name that isn't found throws at the [0]
			// index.
			return (T)form.Controls.Find(sName, true)[0];
		}

		static object Setting(string sName)
		{
			using (RegistryKey hKey = Registry.CurrentUser.OpenSubKey(TestHost.SettingsKey))
				return hKey.GetValue(sName);
		}

		[Fact]
		public void ListsThePluginsAndTheMethods()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			WhenOpen(plugin.Preferences, form => {
				DataView plugins = (DataView)Find<DataGrid>(form, "dgPlugins").DataSource;
				// All nine loaded plugins are listed, including those whose methods were refused.
				// Alpha is row 0 although Broken loads first, and values appear as text.
				Assert.Equal(9, plugins.Count);
				Assert.Equal("TestPlugins.Alpha", plugins[0]["Plugin"]);
				Assert.Equal("200", plugins[1]["Method Base"]);
				DataView methods = (DataView)Find<DataGrid>(form, "dgMethods").DataSource;
				// Only the four accepted methods are listed.
				Assert.Equal(4, methods.Count);
				Assert.Equal("Beta_Concat(...)", methods[3]["Prototype"]);
				Assert.Equal("200", methods[3]["Method ID"]);
			});
		}

		[Fact]
		public void PreferencesButtonOpensThePluginsOwnPreferences()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			TestHost host = new TestHost();
			plugin.Init(host);
			WhenOpen(plugin.Preferences, form => {
				Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
				DataGrid grid = Find<DataGrid>(form, "dgPlugins");
				Button button = Find<Button>(form, "btnPreferences");
				// The button follows the selected plugin's CanPreferences: off for Alpha in row 0,
				// on for Beta in row 1, off again for row 2.
				Assert.False(button.Enabled);
				grid.CurrentCell = new DataGridCell(1, 0);
				Assert.Equal("Beta", ((DataView)grid.DataSource)[1]["Plugin ID"]);
				Assert.True(button.Enabled);
				button.PerformClick();
				grid.CurrentCell = new DataGridCell(2, 0);
				Assert.False(button.Enabled);
			});
			// Init was called first because the test plugins report through the environment that
			// Init gave them.
			Assert.Contains("Beta.Preferences", host.Calls);
			Assert.DoesNotContain("Broken.Preferences", host.Calls);
		}

		[Fact]
		public void DisplayExceptionsBoxWritesItsValue()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			WhenOpen(plugin.Preferences, form => {
				CheckBox box = Find<CheckBox>(form, "cbDisplayExceptions");
				Assert.False(box.Checked);
				box.Checked = true;
				// Each change is written to the registry at once, as 1 or 0.
				Assert.Equal(1, Setting("DisplayExceptions"));
				box.Checked = false;
				Assert.Equal(0, Setting("DisplayExceptions"));
			});
		}

		[Fact]
		public void TracesToTheFileAndShowsExceptionsUnlessTurnedOff()
		{
			string sTraceFile = Path.GetTempFileName();
			ComPlugin plugin = TestHost.NewComPlugin(sTraceFile);
			Assert.False(plugin.InvokeMethod(TestHost.IndexOf(plugin, "Alpha_Throw"), new TestHost(), new DataVector(), new Data()));
			string sTrace = File.ReadAllText(sTraceFile);
			Assert.Contains("Start of trace", sTrace);
			Assert.Contains("Loading plugin: TestPlugins.Alpha", sTrace);
			Assert.Contains("Exception when invoking method: Alpha_Throw", sTrace);
			Assert.Contains("Thrown by Alpha", sTrace);

			// With no DisplayExceptions value, a traced exception is shown in a message box.
			using (RegistryKey hKey = Registry.CurrentUser.OpenSubKey(TestHost.SettingsKey, true)) {
				hKey.SetValue("TraceFile", "");
				// DeleteValue throws when the value is absent; NewComPlugin wrote it, so it exists
				// here.
				hKey.DeleteValue("DisplayExceptions");
			}
			// Loading traces errors too, each in a box of its own.
			WhenOpen(() => plugin = new ComPlugin(), form => { });
			List<string> aShown = new List<string>();
			WhenOpen(() => plugin.InvokeMethod(TestHost.IndexOf(plugin, "Alpha_Throw"), new TestHost(), new DataVector(), new Data()), form => aShown.Add(form.Text));
			// Exactly one window opens for the failed call, and its title is compared character
			// for character.
			Assert.Equal(new[] { "DotNet2FM - Exception in  plugin" }, aShown);
			File.Delete(sTraceFile);
		}
	}
}
