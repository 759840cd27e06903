/*
 * Drives the MQ client through the MQIIIManager singleton against the MQServer that the base class
 * starts, which here is built without a login so each test starts the link itself. A test builds a
 * ClientInfo whose login message carries the credentials as JSON and starts the default server
 * with it. It then polls with WaitFor on three queues: connection events from OnEvent, login
 * replies kept by LoginListener, and pushes that subscribed handlers queue. The event handler is
 * attached in the constructor and removed in Dispose before the base stops the client and server.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Brivalin.MQIII;
using com.dalreTia.client;
using com.dalreTia.event_c;
using com.dalreTia.message;
using com.dalreTia.utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>The MQ client through MQIIIManager against the stand-in back end.</summary>
	public class MQClientTests : ServerTests
	{
		/// <summary>
		/// Filled by the client's callbacks while the test thread polls it, so it is a concurrent
		/// queue; LoginSuccesses counts its entries.
		/// </summary>
		private readonly ConcurrentQueue<MQIIIEventStatus> events = new ConcurrentQueue<MQIIIEventStatus>();
		private readonly LoginListener login = new LoginListener();
		private readonly ConcurrentQueue<string> pushes = new ConcurrentQueue<string>();
		/// <summary>
		/// Kept by Start so a test can change the live link after login, as the session test does
		/// with SID.
		/// </summary>
		private ClientInfo info;

		/// <summary>
		/// Passing false keeps the base from logging in through LoginHandler.
		/// </summary>
		public MQClientTests() : base(false)
		{
			MQIIIManager.Instance.MQConnectionEvent += OnEvent;
		}

		public override void Dispose()
		{
			MQIIIManager.Instance.MQConnectionEvent -= OnEvent;
			base.Dispose();
		}

		private void OnEvent(string appName, MQIIIEventStatus status)
		{
			events.Enqueue(status);
		}

		private class LoginListener : IMessageListener
		{
			public readonly ConcurrentQueue<JObject> Results = new ConcurrentQueue<JObject>();

			public void onMessage(Message msg)
			{
				// Replies on any other topic are dropped, so Results holds only login outcomes.
				if (msg.Destination == ConstsMessage.TOPIC_ATS_LOGIN)
				{
					// Field 3 holds the reply JSON; Parse throws if that field is not valid JSON.
					Results.Enqueue(JObject.Parse(msg.MessageBody.getString(3)));
				}
			}
		}

		private int LoginSuccesses
		{
			// Counts every success since construction, so a dropped link that logs in again raises
			// it from 1 to 2.
			get { return events.Count(e => e == MQIIIEventStatus.CONNECTION_LOGIN_SUCCESS); }
		}

		/// <summary>The link the way LoginHandler sets it up: the login JSON rides in field 3 of LoginMessage.</summary>
		private ClientInfo Info(string user, string password)
		{
			Message loginMsg = new Message();
			JObject param = new JObject { ["userName"] = user, ["password"] = password };
			// The password that decides the login is the one inside this JSON; a wrong one here is
			// refused even though setUser always gets a mask.
			loginMsg.MessageBody.addString(3, new JObject { ["method"] = "login", ["isManage"] = "N", ["parameter"] = param }.ToString());
			ClientInfo link = new ClientInfo();
			link.setAddress("127.0.0.1", server.Port);
			link.setUser(user, "******");
			link.Protocol = ClientInfo.PROTOCOL_TCP;
			link.LoginMessage = loginMsg;
			return link;
		}

		private void Start(string user, string password)
		{
			info = Info(user, password);
			MQIIIManager.Instance.StartDefaultServer(info, login);
		}

		private JObject LogIn()
		{
			Start("trader", "secret");
			// Waits for exactly one success event and one reply; Single then throws if more than
			// one reply arrived.
			Assert.True(WaitFor(() => LoginSuccesses == 1 && login.Results.Count == 1));
			return login.Results.Single();
		}

		private void Subscribe(string topic)
		{
			// A fresh name gives each call its own handler, so pushes from earlier subscriptions
			// are not mixed in.
			MessageHandler handler = MQIIIManager.Instance.RegisterHandler(Guid.NewGuid().ToString());
			// Destination and body go into one string so a test can check both with a single
			// comparison.
			handler.MQMessage += (app, dest, msg) => pushes.Enqueue(dest + " " + msg.MessageBody.getString(3));
			handler.SubscribeTopics(new string[] { topic });
			// Waiting until the server holds the topic keeps a later push from going out before
			// the subscription exists.
			Assert.True(WaitFor(() => server.Subscriptions.Contains(topic)));
		}

		[Fact]
		public void LoginAcceptedReachesTheLoginListener()
		{
			JObject result = LogIn();

			Assert.Equal("0001", (string)result["Code"]);
			Assert.Equal("trader", (string)result["userName"]);
			Assert.True(MQIIIManager.Instance.RequestEnabled("BaseSvr"));
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			Start("trader", "guess");

			// The client retries a refused login on its own, so more than one refusal may come.
			Assert.True(WaitFor(() => login.Results.Count >= 1 && events.Contains(MQIIIEventStatus.CONNECTION_CLOSED)));
			// Every reply, including retries, must carry the refusal code.
			Assert.All(login.Results, r => Assert.Equal("0003", (string)r["Code"]));
			Assert.Equal(0, LoginSuccesses);
			Assert.False(MQIIIManager.Instance.RequestEnabled("BaseSvr"));
		}

		[Fact]
		public void RequestGetsItsReplyOnTheReplyTo()
		{
			// Reply writes the JSON the server answers this destination with, so it must be in
			// place before the request.
			Reply("garriza.base.search", "{\"bonds\":[\"190210\"]}");
			LogIn();
			Message request = new Message();
			request.Destination = "garriza.base.search";
			request.MessageBody.addInt(MessageRecord.FldEncode, 0);
			request.MessageBody.addString(MessageRecord.FldParaValue1, "{\"key\":\"19\"}");

			// Waits up to 5000 ms; the client fills request.ReplyTo, which is compared with what
			// the server received below.
			Message reply = MQIIIManager.Instance.RequestMessage("BaseSvr", request, 5000);

			Assert.NotNull(reply);
			Assert.Equal("{\"bonds\":[\"190210\"]}", reply.MessageBody.getString(MessageRecord.FldParaValue1));
			MQServer.ReceivedRequest received = server.Requests.Single();
			Assert.Equal("BaseSvr", received.SvrID);
			Assert.Equal(request.ReplyTo, received.ReplyTo);
			Assert.Equal("{\"key\":\"19\"}", received.Body);
		}

		[Fact]
		public void PushOnAWildcardSubscriptionReachesOnlyItsHandler()
		{
			LogIn();
			Subscribe("garriza.ems.e.**");

			server.Push("garriza.ems.v.odm.1", "{\"n\":0}");
			// Only this second push matches the pattern; the first differs in the segment after
			// "ems".
			server.Push("garriza.ems.e.odm.1", "{\"n\":1}");

			Assert.True(WaitFor(() => pushes.Count > 0));
			// Gives any further delivery time to arrive, so Single fails if the non-matching push
			// got through.
			Thread.Sleep(200);
			Assert.Equal("garriza.ems.e.odm.1 {\"n\":1}", pushes.Single());
		}

		[Fact]
		public void PushOnATailWildcardSubscriptionReachesOnlyItsHandler()
		{
			LogIn();
			Subscribe("garriza.ems.e.>");

			server.Push("garriza.ems.v.odm.1", "{\"n\":0}");
			server.Push("garriza.ems.e.odm.1", "{\"n\":1}");

			Assert.True(WaitFor(() => pushes.Count > 0));
			Thread.Sleep(200);
			Assert.Equal("garriza.ems.e.odm.1 {\"n\":1}", pushes.Single());
		}

		[Fact]
		public void AnsweredPingKeepsTheLink()
		{
			LogIn();

			// The client pings after 30 idle seconds and every second after that until an answer comes.
			Assert.True(WaitFor(() => server.PingCount > 0, 45000));
			// Three seconds spans several one-second retries, so an unanswered ping would raise
			// the count above 1.
			Thread.Sleep(3000);

			Assert.Equal(1, server.PingCount);
			Assert.Equal(1, server.LoginCount);
			Assert.True(MQIIIManager.Instance.RequestEnabled("BaseSvr"));
		}

		[Fact]
		public void SubscriptionMadeBeforeStartIsSentOnLogin()
		{
			var client = new MQIIIOneClient(MQIIIManager.Instance, MQIIIManager.DefaultAppName, Info("trader", "secret"));
			var handler = new MessageHandler(MQIIIManager.Instance, client.AppName);
			client.addMessageHandler(handler);
			handler.MQMessage += (app, dest, msg) => pushes.Enqueue(dest);
			// The subscription is made before Start, while no link exists; the wait below shows it
			// goes out once the login succeeds.
			handler.SubscribeTopics(new string[] { "garriza.cdh.d.**" });
			client.Start();
			try
			{
				Assert.True(WaitFor(() => server.Subscriptions.Contains("garriza.cdh.d.**")));
				server.Push("garriza.cdh.d.7", "{}");
				Assert.True(WaitFor(() => pushes.Count == 1));
			}
			finally
			{
				client.Stop();
			}
		}

		[Fact]
		public void CloseThenStartLeavesOneLoopToReconnect()
		{
			IClientConnection link = ClientConnectionFactory.createConnection(Info("trader", "secret"));
			link.ReconnectMode = 2;
			link.start();
			try
			{
				Assert.True(WaitFor(() => server.LoginCount == 1));
				link.close();
				// Start on the same connection after close must log in again, giving the second
				// login.
				link.start();
				Assert.True(WaitFor(() => server.LoginCount == 2));

				// The old loop wakes when its link drops too; only one loop may log in again.
				server.DropClients();
				Assert.True(WaitFor(() => server.LoginCount >= 3));
				Thread.Sleep(2000);
				// Two seconds after the drop the count must still be 3, so a second loop did not
				// also log in.
				Assert.Equal(3, server.LoginCount);
			}
			finally
			{
				link.stop();
			}
		}

		[Fact]
		public void DroppedLinkLogsInAgainWithItsSessionAndSubscriptions()
		{
			string sid = (string)LogIn()["sid"];
			// Setting the SID on the kept link makes the next login carry the same session,
			// checked by both replies below.
			info.SID = sid;
			Subscribe("garriza.cdh.d.**");

			server.DropClients();

			// The topic must reach the server twice: once from Subscribe and again when the link
			// logs in after the drop.
			Assert.True(WaitFor(() => LoginSuccesses == 2 && server.Subscriptions.Count(t => t == "garriza.cdh.d.**") == 2));
			Assert.Equal(new[] { sid, sid }, login.Results.Select(r => (string)r["sid"]));
			server.Push("garriza.cdh.d.7", "{}");
			Assert.True(WaitFor(() => pushes.Count == 1));
		}
	}
}
