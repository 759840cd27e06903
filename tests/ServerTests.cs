using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ats.Foundation.Message;
using Brivalin.MQIII;
using com.dalreTia.message;
using FENRARA.Common.Api;
using FENRARA.Common.Utils;
using Newtonsoft.Json.Linq;
using Xunit;
using LoginResult = FENRARA.Common.Model.Login.LoginResult;

namespace FENRARA.Tests
{
	/// <summary>A client against the stand-in back end (user trader/secret), logged in at construction unless asked not to.
	/// The back end answers from the folder given (kept), else from a temp folder of its own (deleted).</summary>
	public abstract class ServerTests : IDisposable
	{
		protected readonly string dataDir;
		protected readonly MQServer.MQServer server;
		private readonly bool tempDir;

		protected ServerTests(bool logIn = true, string dir = null)
		{
			tempDir = dir == null;
			dataDir = dir ?? Path.Combine(Path.GetTempPath(), "servertests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			server = new MQServer.MQServer(dataDir);
			server.Users["trader"] = "secret";
			server.Start();
			// A name of its own per test: MQIIIManager keeps message handlers per name, bound to the link of their time.
			MQIIIManager.DefaultAppName = GetType().Name + Guid.NewGuid().ToString("N");
			if (logIn)
			{
				LogIn("secret");
				// The LoginResult push can come before the link counts as logged in.
				Assert.True(WaitFor(() => MQIIIManager.Instance.RequestEnabled("RMQSvr")));
			}
		}

		public virtual void Dispose()
		{
			ClientApi.Instance.TimeOut = 30000;
			MQIIIManager.Instance.StopDefaultServer();
			server.Stop();
			if (tempDir)
			{
				Directory.Delete(dataDir, true);
			}
		}

		/// <summary>Keeps the pushed LoginResult where LoginHandler waits for it, as the frame's LoginMsgListener does
		/// (without LocalEnv, whose WPF-typed fields Mono cannot load).</summary>
		protected class LoginListener : BaseListener
		{
			public override void onMessage(Message msg)
			{
				if (msg.Destination == "SYS.ATS.LOGIN")
				{
					LoginResult result = MsgHelper.Deserialize<LoginResult>(msg.MessageBody.getString(3));
					ClientApi.Instance.Sid = result.sid;
					ClientApi.Instance.UserName = result.userName;
					LoginHandler.Instance.MsgCache["login"] = result;
				}
			}
		}

		/// <summary>Logs in as LoginGUI does: a typed password (encrypted with RSACert.json), or a remembered one in its stored form.</summary>
		protected LoginResult LogIn(string password, bool remembered = false)
		{
			return LoginHandler.Instance.Login("trader", password, remembered, "127.0.0.1", server.Port.ToString(), "TCP", new LoginListener());
		}

		protected void Reply(string destination, string json)
		{
			File.WriteAllText(Path.Combine(dataDir, destination + ".json"), json);
		}

		/// <summary>The body of the last request to <paramref name="destination"/>, or null when none was sent.</summary>
		protected JObject Sent(string destination)
		{
			return server.Requests.Where(r => r.Destination == destination).Select(r => JObject.Parse(r.Body)).LastOrDefault();
		}

		internal static bool WaitFor(Func<bool> done, int ms = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done() && DateTime.Now < end)
			{
				Thread.Sleep(20);
			}
			return done();
		}
	}
}
