using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.HcIty;
using FENRARA.Data.Plugin.Handler;
using FENRARA.Data.Plugin.Sqlite;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Plugin.WindowsPlugin;
using Microsoft.Data.Sqlite;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>Logs in once to the stand-in back end, which answers the bond search from tests/data.</summary>
	public class DataServerFixture : ServerTests
	{
		public MQServer.MQServer Server { get { return server; } }

		[DllImport("libdl.so.2")]
		private static extern IntPtr dlopen(string file, int mode);

		public DataServerFixture() : base(true, Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../data")))
		{
			// The runner's shadow copies sit away from libe_sqlite3.so: load it from the test folder
			// by its full path, so that SQLite's own load by name finds it loaded.
			dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libe_sqlite3.so"), 2 | 0x100);
		}
	}

	/// <summary>The data plug-in's bond store: the daily pull, the same-day start and the favourites match.</summary>
	public class DataPluginTests : IClassFixture<DataServerFixture>
	{
		private static readonly string today = DateTime.Now.ToString("yyyyMMdd");
		private readonly MQServer.MQServer server;

		public DataPluginTests(DataServerFixture fixture)
		{
			server = fixture.Server;
		}

		/// <summary>A fresh handler, as a new start of the program has.</summary>
		private static DataHandler NewHandler()
		{
			return (DataHandler)Activator.CreateInstance(typeof(DataHandler), true);
		}

		private int Searches
		{
			get { return server.Requests.Count(r => r.Destination == "garriza.base.search"); }
		}

		private static BondsInfoPo Bond(string id, string type)
		{
			return new BondsInfoPo { Bond_ID = id, Short_Name = "N" + id, Maturity_Date = 20300101, BondType = type };
		}

		[Fact]
		public void FirstStartOfTheDayPullsEveryBondIntoStoreAndDictionary()
		{
			SqliteManager.Instance.DeleteBond();
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "bond.db")))
			{
				conn.Open();
				SqliteCommand cmd = conn.CreateCommand();
				cmd.CommandText = "DELETE FROM TradeDate";
				cmd.ExecuteNonQuery();
			}
			int before = Searches;
			bool loaded = false;
			BaseHandler.Instance.SubscribeLoadDataStatus(v => loaded = v);
			DataHandler handler = NewHandler();
			handler.Start();

			// The trade books fill their bond once the load is raised.
			Assert.True(ServerTests.WaitFor(() => loaded));
			Assert.Equal(today, SqliteManager.Instance.GetTradeDate());
			string[] codes = { "102380123.IB", "2228042.IB", "230015.IB" };
			Assert.Equal(codes, SqliteManager.Instance.GetAllBonds().Select(b => b.Bond_ID));
			Assert.Equal(codes, handler.GetAllBondCodeDic().Keys.OrderBy(k => k));
			// One request of a single row for the total, then one page of 1000.
			Assert.Equal(2, Searches - before);
			Assert.True(handler.GetEndOfLoadFromDB()[0]);
		}

		[Fact]
		public void SecondStartOnTheSameDayReadsTheStoreWithoutAskingTheServer()
		{
			SqliteManager.Instance.DeleteBond();
			SqliteManager.Instance.Insert(new List<BondsInfoPo> { Bond("A.IB", "01"), Bond("B.IB", "06") });
			SqliteManager.Instance.InsertTradeDate(today);
			int before = Searches;
			bool loaded = false;
			BaseHandler.Instance.SubscribeLoadDataStatus(v => loaded = v);
			DataHandler handler = NewHandler();
			handler.Start();

			Assert.True(ServerTests.WaitFor(() => loaded));
			Assert.Equal(new[] { "A.IB", "B.IB" }, handler.GetAllBondCodeDic().Keys.OrderBy(k => k));
			Assert.Equal(before, Searches);
		}

		[Fact]
		public void ResyncReplacesTheBondsThatTheCodeLookupGives()
		{
			SqliteManager.Instance.DeleteBond();
			SqliteManager.Instance.Insert(new List<BondsInfoPo> { Bond("230015.IB", "01") });
			SqliteManager.Instance.InsertTradeDate(today);
			DataHandler handler = NewHandler();
			handler.Start();
			Assert.True(ServerTests.WaitFor(() => handler.GetEndOfLoadFromDB()[0]));

			// The server holds 3 bonds, the store 1: the store and the dictionaries are pulled again.
			handler.SyncBond();

			Assert.Equal("23附息国债15", handler.GetAllBondCodeDic()["230015.IB"].Short_Name);
			Assert.Equal(3, handler.GetAllBondCodeDic().Count);
		}

		[Fact]
		public void MatchBondByFavoritesKeepsTheFavouritesOrderAndAppliesTheFilter()
		{
			SqliteManager.Instance.DeleteBond();
			SqliteManager.Instance.Insert(new List<BondsInfoPo> { Bond("A.IB", "01"), Bond("B.IB", "06"), Bond("C.IB", "06") });

			List<BondsInfoPo> byCode = SqliteManager.Instance.MatchBondByFavorites(new BondDiscernParam(), new List<string> { "C.IB", "A.IB", "X.IB" });
			Assert.Equal(new[] { "C.IB", "A.IB" }, byCode.Select(b => b.Bond_ID));
			Assert.Equal("NC.IB", byCode[0].Short_Name);
			Assert.Equal(20300101m, byCode[0].Maturity_Date);

			BondDiscernParam param = new BondDiscernParam { BondType = new List<string> { "06" } };
			List<BondsInfoPo> filtered = SqliteManager.Instance.MatchBondByFavorites(param, new List<string> { "A.IB", "B.IB" });
			Assert.Equal(new[] { "B.IB" }, filtered.Select(b => b.Bond_ID));
		}
	}

	public class DataPluginFileTests
	{
		[Fact]
		public void TheFrameFindsTheBaseDataAndCrmPluginsInTheDataPluginDll()
		{
			PluginHelper.PluginSign1 = "FENRARA.Data.Plugin.dll,";
			PluginManagers manager = new PluginManagers();
			manager.Init();
			Assert.Equal("FENRARA.Data.Plugin.BasePlugin", manager.GetPlugin(2).GetType().FullName);
			Assert.Equal("FENRARA.Data.Plugin.CRMPlugin", manager.GetPlugin(1).GetType().FullName);
		}
	}
}
