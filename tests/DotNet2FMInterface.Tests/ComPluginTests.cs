/*
 * Checks, through ComPlugin's public members, how it merges the test plugins' methods into one
 * list. A published name and prototype get the plugin ID and an underscore in front. A method ID
 * is the plugin's MethodBase plus the method's own index. Calls go by index into the merged list,
 * and Init, Idle and Shutdown pass on to the plugins in load order.
 */
using System.Collections.Generic;
using DotNet2FMInterface;
using Xunit;

namespace DotNet2FMInterface.Tests
{
	public class ComPluginTests
	{
		[Fact]
		public void LoadsThePluginsAndPublishesTheirMethods()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			// Broken loads first but has no methods, so Alpha's first method opens the merged
			// list.
			Assert.Equal(0, TestHost.IndexOf(plugin, "Alpha_Concat"));
			IComMethodInfo mi = plugin.GetComMethodInfo(TestHost.IndexOf(plugin, "Beta_Concat"));
			Assert.Equal(200, mi.MethodID);
			Assert.Equal("Beta_Concat(...)", mi.Prototype);
			Assert.Equal(1, mi.MinArgs);
			Assert.Equal(2, mi.MaxArgs);
			// Alpha's base 100 plus index 2 gives 102 for Alpha_Nine. 103 lies past Alpha's three
			// methods and no accepted method has it, so the lookup gives -1.
			Assert.Equal(102, plugin.GetComMethodInfo(plugin.GetComMethodIndex(102)).MethodID);
			Assert.Equal(TestHost.IndexOf(plugin, "Alpha_Nine"), plugin.GetComMethodIndex(102));
			Assert.Equal(-1, plugin.GetComMethodIndex(103));
		}

		[Fact]
		public void InvokeMethodPassesTheParametersAndReturnsTheResult()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			TestHost host = new TestHost();
			Data result = new Data();
			Assert.True(plugin.InvokeMethod(TestHost.IndexOf(plugin, "Beta_Concat"), host, new DataVector("a", 2.5), result));
			Assert.Equal(DataType.DTText, result.DataType);
			Assert.Equal("a" + 2.5, result.AsText);

			// A method that throws, an index one past the end and an index below zero all make
			// InvokeMethod return false rather than throw.
			Assert.False(plugin.InvokeMethod(TestHost.IndexOf(plugin, "Alpha_Throw"), host, new DataVector(), new Data()));
			Assert.False(plugin.InvokeMethod(plugin.ComMethodCount, host, new DataVector(), new Data()));
			Assert.False(plugin.InvokeMethod(-1, host, new DataVector(), new Data()));
		}

		[Fact]
		public void InitIdleAndShutdownReachThePlugins()
		{
			ComPlugin plugin = TestHost.NewComPlugin();
			TestHost host = new TestHost();
			plugin.Init(host);
			plugin.Idle(host);
			plugin.Shutdown(host);
			// Broken throws in its Init yet still gets Idle and Shutdown. Idle reaches only Broken
			// and Alpha, the two plugins with CanIdle set.
			Assert.Equal(new[] {
				"Broken.Init", "Alpha.Init", "Beta.Init", "Clash.Init", "MinAboveMax.Init", "MinAbove9.Init", "MaxAbove9.Init", "MinBelow0.Init", "MaxBelowMinus1.Init",
				"Broken.Idle", "Alpha.Idle",
				"Broken.Shutdown", "Alpha.Shutdown", "Beta.Shutdown", "Clash.Shutdown", "MinAboveMax.Shutdown", "MinAbove9.Shutdown", "MaxAbove9.Shutdown", "MinBelow0.Shutdown", "MaxBelowMinus1.Shutdown"
			}, host.Calls);
		}

		[Fact]
		public void RefusesClashingIdsAndArgumentCountsOutOfRange()
		{
			// Each of Clash, MinAboveMax, MinAbove9, MaxAbove9, MinBelow0 and MaxBelowMinus1 has one
			// method that breaks a rule; Alpha_Nine (9 to 9) and Alpha_Concat (0 to -1) keep to them.
			// The file NotAnAssembly.dll stops no other plugin.
			ComPlugin plugin = TestHost.NewComPlugin();
			List<string> aNames = new List<string>();
			for (int i = 0; i < plugin.ComMethodCount; i++)
				aNames.Add(plugin.GetComMethodInfo(i).Name);
			Assert.Equal(new[] { "Alpha_Concat", "Alpha_Throw", "Alpha_Nine", "Beta_Concat" }, aNames);
		}
	}
}
