/*
 * Tests the plug-in frame against the three fake plug-ins declared here, which PluginManagers.Init
 * finds under keys 9001 to 9003 once InitManager points PluginHelper.PluginSign1 at this test DLL
 * and at a DLL name that matches no file. The fakes record what the frame does to them in
 * PluginData (a load sequence number, "unloaded", or "name:o" for a broadcast), and the tests read
 * it back through IPlugin. Other tests cover PluginBroadCast subscriptions, DataTimeSequence's id
 * suffix and RoleHelper's list of plug-in DLLs per product.
 */
using System;
using System.Linq;
using System.Threading;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Plugin.WindowsPlugin;
using FENRARA.Frame.Utils;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>
	/// Plug-ins as the frame finds them: these types live in this test DLL, which the manager loads
	/// from the program folder like a plug-in DLL. What they record goes into PluginData, read
	/// through IPlugin, so it does not matter which copy of this DLL the manager loaded.
	/// </summary>
	public abstract class FakePlugin : AbstractPlugin
	{
		/// <summary>
		/// Shared by all fake plug-ins, so Interlocked.Increment gives every load a distinct,
		/// rising number, and comparing two plug-ins' numbers shows which one loaded first.
		/// </summary>
		private static int loads;
		private int tag;
		public override int Tag { get => tag; set => tag = value; }
		public override bool Enabled { get; set; }
		public override bool IsFullScreen { get; set; }
		public override bool IsOpenMsgUI { get; set; }
		public override string PluginName => GetType().Name;
		public override string Description => GetType().Name;
		public override string Author => "tests";

		/// <summary>
		/// Each subclass fixes its own tag and enabled state: tags 10, 30 and 20 let the loading
		/// test check the order by tag, and the disabled one checks that Loading skips it.
		/// </summary>
		protected FakePlugin(int tag, bool enabled)
		{
			this.tag = tag;
			Enabled = enabled;
		}

		/// <summary>PluginData gets the load's sequence number.</summary>
		protected override void load()
		{
			PluginData = Interlocked.Increment(ref loads);
		}

		protected override void unload()
		{
			PluginData = "unloaded";
		}

		/// <summary>A broadcast is recorded as "name:o"; topic "bad" throws.</summary>
		public override void onNotify(string name, object o)
		{
			// Throwing here lets the broadcast test check that a failing subscriber does not stop
			// a later broadcast from being delivered.
			if (name == "bad")
			{
				throw new InvalidOperationException("bad");
			}
			PluginData = name + ":" + o;
		}
	}

	public class LateFakePlugin : FakePlugin
	{
		/// <summary>
		/// Tag 30 is above EarlyFakePlugin's 10, so when loading goes by tag this plug-in gets the
		/// larger load number.
		/// </summary>
		public LateFakePlugin() : base(30, true) { }
		public override int PluginKey => 9001;
	}

	public class EarlyFakePlugin : FakePlugin
	{
		public EarlyFakePlugin() : base(10, true) { }
		public override int PluginKey => 9002;
	}

	public class OffFakePlugin : FakePlugin
	{
		/// <summary>
		/// Built disabled, so Loading must leave its PluginData null, and EnablePlugin has
		/// something to load.
		/// </summary>
		public OffFakePlugin() : base(20, false) { }
		public override int PluginKey => 9003;
	}

	public class FramePluginTests
	{
		private static PluginManagers InitManager()
		{
			// A comma-separated list ending in a comma; the second name matches no file, so Init
			// must go on past it and still find the plug-ins of the first DLL.
			PluginHelper.PluginSign1 = "FENRARA.Tests.dll,FENRARA.Missing.Plugin.dll,";
			var manager = new PluginManagers();
			manager.Init();
			return manager;
		}

		[Fact]
		public void Init_FindsThePluginsOfTheListedDll_AndLoadingLoadsTheEnabledOnesByTag()
		{
			var manager = InitManager();
			IPlugin late = manager.GetPlugin(9001), early = manager.GetPlugin(9002), off = manager.GetPlugin(9003);
			Assert.NotNull(late);
			Assert.NotNull(early);
			Assert.NotNull(off);
			Assert.Null(manager.GetPlugin(12345));
			// FakePlugin is abstract and lives in the same DLL, so only its concrete subclasses
			// may appear in the list.
			Assert.DoesNotContain(manager.PluginList, p => p.GetType().IsAbstract);

			manager.Loading();

			// Tag 10 loads before tag 30, so early holds the smaller sequence number; the casts
			// unbox the counter values that PluginData stores.
			Assert.True((int)early.PluginData < (int)late.PluginData);
			Assert.Null(off.PluginData);
		}

		[Fact]
		public void EnablePlugin_LoadsADisabledPluginOnce_DisEnablePluginUnloadsIt()
		{
			var manager = InitManager();
			int changes = 0;
			manager.PluginChanged += () => changes++;
			IPlugin off = manager.GetPlugin(9003);

			manager.EnablePlugin(9003);
			object firstLoad = off.PluginData;
			// The second call must neither reload the plug-in (PluginData keeps the first number)
			// nor raise PluginChanged again, which is why changes is 1.
			manager.EnablePlugin(9003);

			Assert.True(off.Enabled);
			Assert.IsType<int>(firstLoad);
			Assert.Equal(firstLoad, off.PluginData);
			Assert.Equal(1, changes);

			manager.DisEnablePlugin(9003);

			Assert.False(off.Enabled);
			Assert.Equal("unloaded", off.PluginData);
			Assert.Equal(2, changes);
		}

		[Fact]
		public void OpenMsgUI_RunsThePluginsHook()
		{
			var manager = InitManager();

			manager.OpenMsgUI(9001);

			Assert.True(manager.GetPlugin(9001).IsOpenMsgUI);
			Assert.False(manager.GetPlugin(9002).IsOpenMsgUI);
		}

		[Fact]
		public void BroadCast_ReachesEachSubscriber_EvenWhenOneFails()
		{
			var manager = InitManager();
			IPlugin late = manager.GetPlugin(9001), early = manager.GetPlugin(9002);
			var broadCast = new PluginBroadCast();
			broadCast.Subscribe("STC_Clear", late);
			broadCast.Subscribe("STC_Clear", early);
			broadCast.Subscribe("bad", early);
			broadCast.Subscribe("bad", late);
			broadCast.Unsubscribe("STC_Clear", late);

			// Both subscribers of "bad" throw before they set PluginData; late keeps null because
			// it was taken off "STC_Clear", while early records the second broadcast.
			broadCast.BroadCast("bad", 1);
			broadCast.BroadCast("STC_Clear", 2);

			Assert.Equal("STC_Clear:2", early.PluginData);
			Assert.Null(late.PluginData);
		}

		[Fact]
		public void GetId_WithAOneDigitSuffix_GivesTenCallsInARowTenDistinctSuffixes()
		{
			// Window1 sets Number = 1; the suffix is what keeps calls within one millisecond apart.
			int before = DataTimeSequence.Instance.Number;
			DataTimeSequence.Instance.Number = 1;
			string[] ids;
			try
			{
				ids = Enumerable.Range(0, 10).Select(_ => DataTimeSequence.Instance.GetId()).ToArray();
			}
			finally
			{
				// Restored in finally because DataTimeSequence.Instance is shared with every other
				// test.
				DataTimeSequence.Instance.Number = before;
			}

			Assert.All(ids, id => Assert.Equal(18, id.Length));
			// Each id is 18 characters, with the one-digit suffix at index 17, so ten distinct
			// last characters show the suffix alone tells ten quick calls apart.
			Assert.Equal(10, ids.Select(id => id.Substring(17)).Distinct().Count());
			Assert.Equal(10, ids.Distinct().Count());
		}

		[Fact]
		public void GetPluginFile_AddsEachProductsPluginsOnce()
		{
			var files = RoleHelper.GetPluginFile("FENRARA,MP,UNKNOWN");

			Assert.Contains("FENRARA.XBond.Plugin.dll", files);
			Assert.Contains("FENRARA.Bond.Plugin.dll", files);
			Assert.Contains("RALMETEC.Matching.Plugin.dll", files);
			Assert.Single(files, f => f == "RALMETEC.Data.Plugin.dll");
			// A null argument gives the base list; the three named products together add exactly
			// three files to it, with RALMETEC.Data.Plugin.dll counted once.
			Assert.Equal(RoleHelper.GetPluginFile(null).Count + 3, files.Count);
		}
	}
}
