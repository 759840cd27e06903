using System;
using FENRARA.XBond.Plugin.ViewModel.Adapter;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>
	/// X-Bond plug-in (005) parts 2 and 3: the send-price settle rules. The price ordering
	/// (PriceSortComparer, CTPriceControler) reads CommonUtils and LocalEnv, whose static fields are
	/// WPF types, so it does not run under Mono.
	/// </summary>
	public class XBondTradingTests
	{
		[Fact]
		public void SendPriceModelAdapter_SpotTomorrowAndForwardSettleRules()
		{
			var adapter = new SendPriceModelAdapter();
			DateTime today = DateTime.Now.Date;
			Assert.True(adapter.IsSpotSettle(today, 1));
			Assert.True(adapter.IsSpotSettle(today.AddDays(1), 0));
			Assert.False(adapter.IsSpotSettle(today.AddDays(1), 1));
			Assert.False(adapter.IsSpotSettle(null, 0));
			Assert.True(adapter.IsTomorrow(today.AddDays(1), 0));
			Assert.False(adapter.IsTomorrow(today.AddDays(2), 0));
			Assert.True(adapter.IsFwdSettle(today.AddDays(3), 0));
		}
	}
}
