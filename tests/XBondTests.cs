using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using Newtonsoft.Json.Linq;
using Xunit;
using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;

namespace FENRARA.Tests
{
	/// <summary>X-Bond plug-in (005) part 1: the work queue, order modify through OrdersHandler, settle and time rules.
	/// PriceHandler's best-price walk is not tested: it calls CommonUtils, whose ImageSource cache needs PresentationCore.</summary>
	public class XBondTests : ServerTests
	{
		public XBondTests() : base(false)
		{
		}

		/// <summary>
		/// Sets the replies for the withdraw and place destinations, then logs in through the
		/// one-argument LogIn of ServerTests with the password the fixture registered.
		/// </summary>
		private void LogIn(string withdrawReply, string placeReply)
		{
			Reply("sor.order.withdraw", withdrawReply);
			Reply("garriza.tbook.o.n", placeReply);
			LogIn("secret");
		}

		private static ExecutionReport Report(string orderId, string execType)
		{
			return new ExecutionReport { OrderID = orderId, ExecType = execType };
		}

		/// <summary>Modify: cancel with action M, then on the cancel report the stored replacement is placed.</summary>
		private List<ModifyOrdersReply> Modify(string orderId)
		{
			var replies = new List<ModifyOrdersReply>();
			// StrategyOrderId is set here so the test can see it cleared: the placed order goes
			// out with an empty StrategyOrderId.
			var replacement = new NewOrderSingle { SecurityID = "200001", Price = "2.35", StrategyOrderId = "BATCH-1", AlgoName = "MANUAL" };
			var cancelPos = new OrderCancelRequest { AlgoName = "MANUAL", ClOrdID = "C-" + orderId, Venues = "CFETS" };
			// Callbacks can arrive from the handler's threads, hence the lock; a modify that
			// succeeds gives two replies, one for the cancel and one for the placement.
			OrdersHandler.Instance.ModifyOrders(replacement, orderId, r => { lock (replies) replies.Add(r); }, cancelPos);
			return replies;
		}

		[Fact]
		public void ThreadQueueKeepsOrderAndClearDropsWhatWaits()
		{
			var seen = new List<int>();
			var started = new ManualResetEventSlim();
			var gate = new ManualResetEventSlim();
			var queue = new ThreadQueue<int>(i =>
			{
				// Item 0 blocks inside the worker until the gate opens, so items 1 and 2 are still
				// waiting when Clear runs.
				if (i == 0) { started.Set(); gate.Wait(); }
				lock (seen) seen.Add(i);
			});
			queue.Enqueue(0);
			queue.Enqueue(1);
			queue.Enqueue(2);
			Assert.True(started.Wait(5000));
			queue.Clear();
			queue.Enqueue(3);
			queue.Enqueue(4);
			gate.Set();

			Assert.True(WaitFor(() => { lock (seen) return seen.Count == 3; }));
			// Clear dropped 1 and 2, while 3 and 4, queued after it, still run after 0 in their
			// order.
			Assert.Equal(new[] { 0, 3, 4 }, seen);
			queue.Dispose();
		}

		[Fact]
		public void ModifySendsTheCancelThenPlacesTheReplacement()
		{
			LogIn("{\"Code\":\"0000\"}", "{\"Code\":\"0000\"}");

			List<ModifyOrdersReply> replies = Modify("O-1");
			JObject cancel = Sent("sor.order.withdraw");
			// ExecType "4" is the FIX value for canceled, which triggers placing the stored
			// replacement; "2", used in the filled-order test, is a full fill.
			OrdersHandler.Instance.TestOnOrder(Report("O-1", "4"));

			Assert.Equal("M", (string)cancel["action"]);
			Assert.Equal("O-1", (string)cancel["OrderID"]);
			Assert.Equal("C-O-1", (string)cancel["ClOrdID"]);
			Assert.Equal("CFETS", (string)cancel["Venues"]);
			// The replacement's price travels with the cancel in OrderSingleExtn.
			Assert.Equal("2.35", (string)cancel["OrderSingleExtn"]["Price"]);
			// The placement happens off the test thread after the report, so the test waits for
			// both the request and the second reply.
			Assert.True(WaitFor(() => Sent("garriza.tbook.o.n") != null && replies.Count == 2));
			JObject place = Sent("garriza.tbook.o.n");
			Assert.Equal("200001", (string)place["SecurityID"]);
			Assert.Equal("", (string)place["StrategyOrderId"]);
			Assert.NotNull((string)place["MacID"]);
			Assert.Equal(new[] { "0000", "0000" }, replies.Select(r => r.Code));
		}

		[Fact]
		public void FailedCancelRepliesAndDropsTheReplacement()
		{
			LogIn("{\"Code\":\"0009\"}", "{\"Code\":\"0000\"}");

			List<ModifyOrdersReply> replies = Modify("O-2");
			OrdersHandler.Instance.TestOnOrder(Report("O-2", "4"));
			// No placement is expected here, so there is nothing to wait for; the pause gives the
			// handler time to send one if it would.
			Thread.Sleep(300);

			// A withdraw reply of "0009" ends the modify with one reply of code "0001", and the
			// replacement is never placed.
			Assert.Equal("0001", replies.Single().Code);
			Assert.Equal("撤单失败", replies.Single().Msg);
			Assert.Null(Sent("garriza.tbook.o.n"));
		}

		[Fact]
		public void FailedReplacementRepliesWithItsCodeAndMessage()
		{
			LogIn("{\"Code\":\"0000\"}", "{\"Code\":\"0009\",\"Msg\":\"x\"}");

			List<ModifyOrdersReply> replies = Modify("O-4");
			OrdersHandler.Instance.TestOnOrder(Report("O-4", "4"));

			Assert.True(WaitFor(() => Sent("garriza.tbook.o.n") != null && replies.Count == 2));
			// The placement's own code and message are passed through unchanged as the second
			// reply.
			Assert.Equal("0009", replies[1].Code);
			Assert.Equal("x", replies[1].Msg);
		}

		[Fact]
		public void FilledOrderCannotBeModified()
		{
			LogIn("{\"Code\":\"0000\"}", "{\"Code\":\"0000\"}");

			List<ModifyOrdersReply> replies = Modify("O-3");
			OrdersHandler.Instance.TestOnOrder(Report("O-3", "2"));

			Assert.True(WaitFor(() => replies.Count == 2));
			// A full fill ends the modify with code "0003" and no placement.
			Assert.Equal("0003", replies[1].Code);
			Assert.Equal("订单状态为完全成交，无法修改订单", replies[1].Msg);
			Assert.Null(Sent("garriza.tbook.o.n"));
		}

		/// <summary>Cross orders: Init subscribes the all-users EMS feed with the processer's handler, Clear takes it off.
		/// No report is pushed through: the handler reads LocalEnv, whose WPF-typed fields Mono cannot load.</summary>
		[Fact]
		public void CrossOrdersTakeTheEmsFeedFromInitUntilClear()
		{
			LogIn("secret");

			CrossOrdersProcesser.Processer.Init();
			Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.ems.v.**")));
			// The handler must be the processer's own Instance_OnEmsOrders, read from the private
			// event by reflection.
			Assert.Contains(EmsOrderListeners(), d => d.Target == CrossOrdersProcesser.Processer && d.Method.Name == "Instance_OnEmsOrders");
			CrossOrdersProcesser.Processer.Clear();
			Assert.DoesNotContain(EmsOrderListeners(), d => d.Target == CrossOrdersProcesser.Processer);
		}

		/// <summary>The listeners of MarketExecHandler's all-users EMS feed (its private OnOrder event).</summary>
		private static Delegate[] EmsOrderListeners()
		{
			var listeners = (Delegate)typeof(MarketExecHandler).GetField("OnOrder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MarketExecHandler.Instance);
			// An event field with no subscribers holds null, so that case gives an empty array
			// instead of a null reference.
			return listeners == null ? new Delegate[0] : listeners.GetInvocationList();
		}

		[Fact]
		public void SpotIsTodayOrTomorrowOnSettleZero()
		{
			DateTime today = DateTime.Now;

			// With settle 1, today is spot; with settle 0, tomorrow is spot; a null date gives
			// false.
			Assert.True(SettleParseHelper.IsSpotSettle(today, 1));
			Assert.True(SettleParseHelper.IsSpotSettle(today.AddDays(1), 0));
			Assert.False(SettleParseHelper.IsSpotSettle(today.AddDays(1), 1));
			Assert.False(SettleParseHelper.IsSpotSettle(null, 0));
		}

		[Fact]
		public void TomorrowIsNextDayOnZeroOrTodayOnOne()
		{
			DateTime today = DateTime.Now;

			Assert.True(SettleParseHelper.IsTomorrow(today.AddDays(1), 0));
			Assert.True(SettleParseHelper.IsTomorrow(today, 1));
			Assert.False(SettleParseHelper.IsTomorrow(today, 0));
		}

		[Fact]
		public void ForwardIsLaterThanNow()
		{
			Assert.True(SettleParseHelper.IsFwdSettle(DateTime.Now.AddDays(3), 0));
			Assert.False(SettleParseHelper.IsFwdSettle(DateTime.Now.AddDays(-1), 0));
		}

		[Fact]
		public void RangeLongerThanSixMonthsIsRefused()
		{
			var begin = new DateTime(2024, 1, 31);

			// Counting from 31 Jan, 31 Jul is still within six months and 1 Aug is beyond them;
			// ToTime gives "" for null and the time-of-day part of a full date-time string.
			Assert.False(TimeUtils.Instance.TimeLengthMoreThanMonth(begin, new DateTime(2024, 7, 31)));
			Assert.True(TimeUtils.Instance.TimeLengthMoreThanMonth(begin, new DateTime(2024, 8, 1)));
			Assert.Equal("", TimeUtils.Instance.ToTime(null));
			Assert.Equal("09:30:05", TimeUtils.Instance.ToTime("2024-01-31 09:30:05"));
		}
	}
}
