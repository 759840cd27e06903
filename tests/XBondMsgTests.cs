using FENRARA.Common.Handler.EMS;
using FENRARA.Common.Model.EMS;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>
	/// Message centre (CustomPlugin). ExecuteReplyViewModel and MsgPo hold WPF-typed fields, which Mono
	/// cannot load, so the confirmed fill is the request ExecuteReplyViewModel.OKClick builds (order,
	/// price, and the valet rows' fields joined by commas) sent through the call it makes.
	/// </summary>
	public class XBondMsgTests : ServerTests
	{
		[Fact]
		public void ConfirmedFillGoesOutAsUpdateExecOrderWithTheValetFields()
		{
			Reply("updateExecOrder", "{\"Code\":\"0000\"}");
			var req = new UpdateOrderReq { OrderId = "E-9", Price = "2.3500", Info1 = "A,B", InstitutionID = "I1,I2", Info2 = "100,200", TradeMethod = "1,1" };

			Assert.True(EMSHandler.Instance.updateOrder(req).IsSuccess());

			JObject sent = Sent("updateExecOrder");
			Assert.Equal("E-9", (string)sent["OrderId"]);
			Assert.Equal("2.3500", (string)sent["Price"]);
			Assert.Equal("100,200", (string)sent["Info2"]);
			Assert.Equal("I1,I2", (string)sent["InstitutionID"]);
		}
	}
}
