using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.BookManagement;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>Trade books (BookManagementPlugin): BookHandler, the list's query, delete and resend, the editor's update.</summary>
	public class XBondBookTests : ServerTests
	{
		[Fact]
		public void PushedBookReachesListsAndIsReplayedToLaterOnes()
		{
			BookHandler.Instance.init();
			// init's subscription reaches the server asynchronously, so the test waits until the
			// server lists it before pushing.
			Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.rmq.blocknum.execorders")));
			var first = new List<string>();
			// The handlers run off the test thread, hence the locks around each list.
			BookHandler.Instance.OnBlocks += b => { lock (first) first.Add(b[0].BlockNum); };

			server.Push("garriza.rmq.blocknum.execorders", "[{\"BlockNum\":\"B7\",\"ParentFlag\":\"1\"}]");
			Assert.True(WaitFor(() => { lock (first) return first.Contains("B7"); }));

			// A list opened later gets the cached package without a new push.
			var later = new List<string>();
			BookHandler.Instance.OnBlocks += b => { lock (later) later.Add(b[0].BlockNum); };
			Assert.True(WaitFor(() => { lock (later) return later.Contains("B7"); }));
		}

		[Fact]
		public void SalesCheckWithoutAnAccountListIsFalse()
		{
			// A reply of "null" gives no account list: stcUserQuery returns null, and the sales
			// check then has nothing to match against.
			Reply("accountInfoQuery", "null");
			Assert.Null(AdminHandler.Instance.stcUserQuery());

			Assert.False(BookHandler.Instance.CheckUserIsExit(new StcTbookUsers(), true));
		}

		[Fact]
		public void QueryOfTheDaySendsTheSearchFieldAndReadsThePage()
		{
			Reply("blockQuery", "{\"totalSize\":1,\"datas\":[{\"BlockNum\":\"B1\",\"ParentFlag\":\"1\",\"ExecType\":\"22\"}]}");
			string today = DateTime.Now.ToString("yyyyMMdd");
			// BookListViewModel.RefreshDatas searching by package number on page 0.
			var req = new BlockQueryReq { dealTimeBegin = today, dealTimeEnd = today, blocknum = "B1", execid = "", pageNum = 0, pageSize = 200 };

			BlockQueryReplyPo page = BookMgtHandler.Instance.BlockQuery(req);

			Assert.Equal(1, page.totalSize);
			Assert.Equal("B1", page.datas[0].BlockNum);
			JObject sent = Sent("blockQuery");
			Assert.Equal(today, (string)sent["dealTimeBegin"]);
			Assert.Equal("B1", (string)sent["blocknum"]);
			Assert.Equal(200, (int)sent["pageSize"]);
		}

		[Fact]
		public void DeleteAndResendNameThePackage()
		{
			Reply("blockDelete", "{\"Code\":\"0000\"}");
			Reply("blockReSend", "{\"Code\":\"9999\",\"Msg\":\"busy\"}");

			// Code "0000" counts as success, while the resend's "9999" does not, and its Msg comes
			// back unchanged.
			Assert.True(ClientApi.Instance.BlockDelete(new BlockDeleteReq { blocknum = "B2" }).IsSuccess());
			PResult resend = ClientApi.Instance.BlockReSend(new BlockReSendReq { blocknum = "B2" });

			Assert.Equal("B2", (string)Sent("blockDelete")["blocknum"]);
			Assert.Equal("B2", (string)Sent("blockReSend")["blocknum"]);
			Assert.False(resend.IsSuccess());
			Assert.Equal("busy", resend.Msg);
		}

		[Fact]
		public void UpdateSendsEveryLegOfThePackage()
		{
			Reply("blockUpdate", "{\"Code\":\"0000\"}");
			var legs = new List<ExecutionReport>
			{
				new ExecutionReport { BlockNum = "B3", ParentFlag = "1", LastQty = "3000" },
				new ExecutionReport { BlockNum = "B3", LastQty = "1000" },
			};

			Assert.True(ClientApi.Instance.BlockUpdate(legs).IsSuccess());

			// The update's body is a JSON array of all the legs rather than one object, so the
			// last recorded request is parsed as a JArray and both legs must be present in order.
			JArray sent = JArray.Parse(server.Requests[server.Requests.Count - 1].Body);
			Assert.Equal(2, sent.Count);
			Assert.Equal("B3", (string)sent[1]["BlockNum"]);
			Assert.Equal("1000", (string)sent[1]["LastQty"]);
		}
	}
}
