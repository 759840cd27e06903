using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ats.Foundation.Message;
using Brivalin.MQIII;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Distribution.Model;
using FENRARA.Common.Handler.OperationRecord;
using FENRARA.Common.Handler.Price;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Utils;
using FENRARA.Common.Utils.Events;
using FENRARA.Common.Utils.Quartz;
using FENRARA.Frame.Utils;
using Xunit;
using LoginResult = FENRARA.Common.Model.Login.LoginResult;

namespace FENRARA.Tests
{
	/// <summary>FENRARA.Common (004): login, ClientApi requests and pushes, operation records, against the stand-in back end.</summary>
	public class CommonTests : ServerTests
	{
		public CommonTests() : base(false)
		{
		}

		[Fact]
		public void LoginAcceptedGivesTheSession()
		{
			LoginResult result = LogIn("secret");

			// The server answers "0001" only when the password matches and the user is not in
			// ProfilePending. That answer carries a new Guid as sid, and the link is marked logged
			// in.
			Assert.Equal("0001", result.Code);
			Assert.False(string.IsNullOrEmpty(result.sid));
			Assert.True(MQIIIManager.Instance.RequestEnabled("AdminSvr"));
			// The frame reads the server time in seconds since 1970.
			Assert.Equal(DateTime.Today, DateTimeEx.GetDatetime(result.ServerTime).Date);
		}

		[Fact]
		public void RememberedPasswordLogsInInItsStoredForm()
		{
			// As LoginGUI's WriteHistory stores a typed password and ReadHistory reads it back.
			string stored = EncrypterHelper.Encrypt(MsgHelper.Serializer(EncrypterHelper.getEncryptDic("secret")), "trader");

			// The second argument sends the password marked as encrypted. If it did not decrypt
			// with the server's private key, Decrypt would return null and CheckUser would answer
			// "wrong password".
			LoginResult result = LogIn(EncrypterHelper.Decrypt(stored, "trader"), true);

			Assert.Equal("0001", result.Code);
		}

		[Fact]
		public void LoginRefusedStopsTheLink()
		{
			// "guess" differs from trader's stored password, so CheckUser returns "wrong password"
			// and the server sends the "0003" LoginResult before its refusal.
			LoginResult result = LogIn("guess");

			// Neither success (0001) nor the profile step (0002), so LoginGUI shows it through ConstCode.
			Assert.Equal("0003", result.Code);
			Assert.False(MQIIIManager.Instance.RequestEnabled("AdminSvr"));
		}

		[Fact]
		public void ProfileStepSetsTheNewPasswordAndLogsIn()
		{
			// With trader pending, a correct login is answered "0002". The link stays not logged
			// in and no sid is kept, so requests stay disabled.
			server.ProfilePending.Add("trader");

			LoginResult first = LogIn("secret");
			Assert.Equal("0002", first.Code);
			Assert.Equal("trader", first.userName);
			Assert.False(MQIIIManager.Instance.RequestEnabled("AdminSvr"));

			// login2 removes trader from ProfilePending and stores "fresh1" as the password. It
			// would be refused if trader were not pending or the password were empty.
			LoginResult second = LoginHandler.Instance.Login2("trader", "fresh1", false, "127.0.0.1", server.Port.ToString(), "TCP", new LoginListener(), "13800000000", "t@x.cn");
			Assert.Equal("0001", second.Code);
			// The earlier session is stopped so that the next LogIn proves the new password on a
			// fresh link.
			MQIIIManager.Instance.StopDefaultServer();
			Assert.Equal("0001", LogIn("fresh1").Code);
		}

		[Fact]
		public void AccountAndRolePermissionQueriesAskTheServer()
		{
			// The replies are set before LogIn because stcUserQuery below returns the account
			// without this test requesting it.
			Reply("accountInfoQuery", "{\"Code\":\"0000\",\"Datas\":[{\"Userid\":\"7\",\"Username\":\"sales1\"}]}");
			Reply("roleModulesActionQuery", "{\"Code\":\"0000\",\"Datas\":[{\"id\":\"1002\",\"moduleaction\":[{\"id\":\"A1\"}]}]}");
			LogIn("secret");

			AdminHandler.Instance.roleModulesActionQuery(new RoleModulesActionQueryReq { roleid = "R1" });

			Assert.Equal("sales1", AdminHandler.Instance.stcUserQuery().Datas.Single().Username);
			// The role id passed to roleModulesActionQuery must reach the server in the request
			// body.
			Assert.Equal("R1", (string)Sent("roleModulesActionQuery")["roleid"]);
			Assert.True(AdminHandler.Instance.CheckPermission("1002", "A1"));
		}

		[Fact]
		public void ChoicesComeBackGroupedInTheirOrder()
		{
			// Msg names choice group 1 "Term". Of the Msg2 values, only those with id 1 belong to
			// it, and Choiceorder 1 then 2 gives "1Y" before "5Y"; "X" belongs to group 2 and is
			// left out.
			Reply("adbc.search.request", "{\"Code\":\"0000\",\"Msg\":[{\"AdbchoicesId\":1,\"AdbchoicesName\":\"Term\"}],\"Msg2\":["
				+ "{\"AdbchoicesId\":1,\"Choiceorder\":2,\"Internalvalue\":\"5Y\"},{\"AdbchoicesId\":2,\"Choiceorder\":0,\"Internalvalue\":\"X\"},"
				+ "{\"AdbchoicesId\":1,\"Choiceorder\":1,\"Internalvalue\":\"1Y\"}]}");
			LogIn("secret");

			List<Adbchoicesvalues> term = AdbChoicesCache.GetInstance().GetAdbchoicesvalues("Term");

			Assert.Equal(new[] { "1Y", "5Y" }, term.Select(v => v.Internalvalue));
			// Exactly one request shows that the cache asked the server once.
			Assert.Equal("adbc.search.request", server.Requests.Single().Destination);
		}

		[Fact]
		public void UnansweredRequestGivesTheTimeOutCode()
		{
			// A reply this large takes the stand-in longer than the 1 ms the client waits.
			Reply("adbc.search.request", "{\"Code\":\"" + new string('0', 4 << 20) + "\"}");
			LogIn("secret");
			// The 1 ms limit is set after LogIn, so only the search is held to it.
			ClientApi.Instance.TimeOut = 1;

			AtsMsg<AdbchoicesRes> msg = ClientApi.Instance.SearchAdbc();

			// "0005" is the header code the client gives when no reply came in time; the body
			// stays null.
			Assert.Equal("0005", msg.Header.Code);
			Assert.Null(msg.Body);
		}

		[Fact]
		public void PushReachesTheSubscribersCallback()
		{
			LogIn("secret");
			var reports = new List<ExecutionReport>();
			ClientApi.Instance.subscribeForEMSExecutionReport(r => { lock (reports) reports.Add(r); });
			// Push sends to every logged-in link whatever its subscriptions. The test therefore
			// waits until the subscribe reached the server, so the client has its handler in place
			// before the push.
			Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.ems.e.**")));

			// This topic falls under the "garriza.ems.e.**" subscription.
			server.Push("garriza.ems.e.odm.1", "{\"OrderID\":\"42\"}");

			Assert.True(WaitFor(() => { lock (reports) return reports.Count == 1; }));
			Assert.Equal("42", reports[0].OrderID);
		}

		[Fact]
		public void RetailDetailPushReachesTheSubscribersCallback()
		{
			LogIn("secret");
			var details = new List<BondRetailDetail>();
			ClientApi.Instance.subscribeBondDetailInfo(d => { lock (details) details.Add(d); });
			Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.bond.retail.detail")));

			server.Push("garriza.bond.retail.detail", "{\"id\":5,\"bondRetailInfoId\":3,\"tenderDealer\":\"d1\"}");

			Assert.True(WaitFor(() => { lock (details) return details.Count == 1; }));
			Assert.Equal(5, details[0].id);
			Assert.Equal(3, details[0].bondRetailInfoId);
			Assert.Equal("d1", details[0].tenderDealer);
		}

		[Fact]
		public void ReplyWithoutACodeCountsAsFailure()
		{
			Reply("garriza.bond.detail.update", "{\"Msg\":\"x\"}");
			LogIn("secret");

			// The reply has no Code, so the update reports failure even though the request was
			// sent.
			Assert.False(ClientApi.Instance.DetailUpdate(new BondRetailDetailRequest()));
			Assert.NotNull(Sent("garriza.bond.detail.update"));
		}

		[Fact]
		public void PublishRunsTheOtherHandlersWhenOneUnsubscribesItself()
		{
			// As TradeBookPlugin subscribes and Window1 publishes, each through its own EventHub instance.
			NotifyCloseTabItem hub = EventHub.GetEvent<NotifyCloseTabItem>();
			var seen = new List<string>();
			Action<int> once = null;
			// The handler unsubscribes itself while Publish is running.
			once = code => { seen.Add("once:" + code); hub.UnSubscribe(once); };
			Action<int> other = code => seen.Add("other:" + code);
			hub.Subscribe(once);
			hub.Subscribe(other);
			try
			{
				EventHub.GetEvent<NotifyCloseTabItem>().Publish(7);
				EventHub.GetEvent<NotifyCloseTabItem>().Publish(8);
			}
			finally
			{
				// Both handlers are removed even when Publish throws, so later publishes of this
				// event do not reach them.
				hub.UnSubscribe(once);
				hub.UnSubscribe(other);
			}

			// Removing "once" during the first Publish must not stop "other" from running for 7.
			// For 8, only "other" is left.
			Assert.Equal(new[] { "once:7", "other:7", "other:8" }, seen);
		}

		[Fact]
		public void RecordJobSendsTheBatchedRecordsOnce()
		{
			Reply("garriza.record", "{\"Code\":\"0000\"}");
			LogIn("secret");
			OperationRecordHandler.Instance.AddRecord(new OperationRecordPo { user_name = "trader", party = "P1" });
			try
			{
				// The record is sent on the first run. The second run has nothing batched, so
				// Single below finds exactly one garriza.record request.
				new RecordJob().Execute(null).Wait();
				new RecordJob().Execute(null).Wait();
			}
			finally
			{
				QuartzUtils.Instance.ClearJobTrigger();
				// The scheduler's thread would keep the test domain from unloading.
				new Quartz.Impl.StdSchedulerFactory().GetScheduler().Result.Shutdown().Wait();
			}

			MQServer.ReceivedRequest sent = server.Requests.Single(r => r.Destination == "garriza.record");
			Assert.Contains("\"action\":\"insert\"", sent.Body);
			Assert.Contains("\"user_name\":\"trader\"", sent.Body);
		}

		[Fact]
		public void FixMessageKeepsItsRepeatingGroup()
		{
			var md = new MarketDataSnapshotFullRefresh { SecurityID = "190210" };
			md.NoMDEntries = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>
			{
				new MarketDataSnapshotFullRefresh.GNoMDEntries { MDEntryType = "0", FirmFlag = "1" },
				new MarketDataSnapshotFullRefresh.GNoMDEntries { MDEntryType = "1" }
			};

			var back = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(MsgHelper.Serializer(md));

			Assert.Equal("190210", back.SecurityID);
			// The repeating group keeps both entries, their order, and a field ("FirmFlag") set on
			// only one of them.
			Assert.Equal(2, back.GetGroupCount("NoMDEntries"));
			Assert.Equal(new[] { "0", "1" }, back.NoMDEntries.Select(e => e.MDEntryType));
			Assert.Equal("1", back.getGroup(0, "NoMDEntries")["FirmFlag"]);
			Assert.Equal("W", ((Dictionary<string, object>)back["StandardHeader"])["MsgType"]);
		}

		[Fact]
		public void FixMessageCloneHasAHeaderOfItsOwn()
		{
			// As OrdersHandler clones the stored replacement before placing it.
			var order = new NewOrderSingle { SecurityID = "190210" };

			NewOrderSingle copy = order.Clone();
			// Changing the copy's header must leave the original order's MsgType "D".
			copy.StandardHeader.MsgType = "G";

			Assert.Equal("D", order.StandardHeader.MsgType);
			Assert.Equal("190210", copy.SecurityID);
		}

		[Fact]
		public void UnsubscribeBySymbolStopsItsPriceCallback()
		{
			LogIn("secret");
			var prices = new List<string>();
			Action<MarketDataSnapshotFullRefresh> onPrice = p => { lock (prices) prices.Add(p.SecurityID); };
			MDHandler.Instance.Init("200210", onPrice, null);
			string topic = MDHandler.Instance.GetCtTopic("200210");
			Assert.True(WaitFor(() => server.Subscriptions.Contains(topic)));
			server.Push(topic, "{\"SecurityID\":\"200210\"}");
			Assert.True(WaitFor(() => { lock (prices) return prices.Count == 1; }));

			MDHandler.Instance.UnSubscribe("200210", onPrice, null);
			server.Push(topic, "{\"SecurityID\":\"200210\"}");
			// After unsubscribing there is no event to wait for, so a fixed pause gives a wrongly
			// delivered push time to arrive.
			Thread.Sleep(500);

			Assert.Single(prices);
		}
	}
}
