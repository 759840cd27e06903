/*
 * Tests that InnerHandler and SystemParamHandler send the right JSON fields, using the server stub
 * from ServerTests. Each test queues a reply for a topic with Reply, calls the handler, then reads
 * the request back with Sent. The user-setting test first loads settings from a pushed systemparas
 * message, then edits and sends a copy.
 */
using System.Linq;
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>Venue execution (VenuesExecutionViewModel / VenuesExecutionEntryViewModel) and the user settings (UserSettingModel).</summary>
	public class XBondVenuesTests : ServerTests
	{
		/// <summary>The order as GetInnerOrder fills it from the selected row.</summary>
		private static InnerOrderReq Order(string status)
		{
			// For status "4" the reason is looked up under "5"; other statuses use their own code.
			// The cancel test expects this lookup to give "10006".
			return new InnerOrderReq
			{
				ClOrdID = "C1",
				OrderID = "O1",
				ExecType = status,
				Lastpartyname = "trader",
				Rejecterreason = CommonMapUtil.FindEnum(status.Equals("4") ? "5" : status, "rejecterreason"),
			};
		}

		[Fact]
		public void ExecuteSendsTheFillOfTheOrder()
		{
			// The success reply is queued before the call, so IsSuccess can be checked on the
			// handler's result.
			Reply("transaction", "{\"Code\":\"0000\"}");
			InnerOrderReq order = Order("0");
			order.LastPx = "3.1500";
			order.LastQty = "2000";

			Assert.True(InnerHandler.Instance.TransactionOrder(order).IsSuccess());

			JObject sent = Sent("transaction");
			Assert.Equal("O1", (string)sent["OrderID"]);
			Assert.Equal("C1", (string)sent["ClOrdID"]);
			Assert.Equal("2000", (string)sent["LastQty"]);
			Assert.Equal("3.1500", (string)sent["LastPx"]);
		}

		[Fact]
		public void IgnoreCancelsWithTheNoTraderReason()
		{
			Reply("cancelOrder", "{\"Code\":\"0000\"}");

			Assert.True(InnerHandler.Instance.CancelOrder(Order("4")).IsSuccess());

			JObject sent = Sent("cancelOrder");
			Assert.Equal("4", (string)sent["ExecType"]);
			Assert.Equal("10006", (string)sent["Rejecterreason"]);
		}

		[Fact]
		public void UserSettingReadUpdatedAndKept()
		{
			Reply("systemParasUpdate", "{\"Code\":\"0000\"}");
			SystemParamHandler.Instance.Init();
			// The test waits for the wildcard subscription before pushing, so the pushed "all"
			// message matches it.
			Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.tbook.systemparas.*")));
			server.Push("garriza.tbook.systemparas.all", "{\"userQty\":\"3000\",\"userVenue\":[{\"type\":\"BNC\",\"firmtonontime\":\"20\"}]}");
			Assert.True(WaitFor(() => SystemParamHandler.Instance.GetUserSetting() != null));
			Assert.Equal("20", SystemParamHandler.Instance.GetFirmtonontime());

			// UserSettingModel.UpdateData: edit a copy, send it, keep it once the server accepts.
			UserSetting copy = SystemParamHandler.Instance.CopyUserSetting();
			copy.userQty = "5000";
			Assert.True(SystemParamHandler.Instance.UpdatesystemParas(copy).IsSuccess());
			SystemParamHandler.Instance.CopyParam(copy);

			Assert.Equal("5000", (string)Sent("systemParasUpdate")["userQty"]);
			Assert.Equal("5000", SystemParamHandler.Instance.GetUserSetting().userQty);
		}
	}
}
