// Stand-in for the trading back end that the MQ client (003_com, Brivalin.MQIII) talks to: the MQ
// broker with its services, the sign-in service and the start-URL service. Loopback only, plain
// TCP; frames are read and written with 003's own Message, ControlMessage, MessageBody and
// MessageConverter. It answers the type-19 login (users from Users; an encrypted password is
// decrypted with the private key in RSAPrivateKey.xml; a user in ProfilePending is answered 0002
// and sets a new password with login2), pushes the LoginResult on SYS.ATS.LOGIN, echoes pings,
// answers type-98 requests on their reply-to with <dataDir>/<destination>.json (else {}), records
// requests and subscriptions, pushes what it is told to, and serves over HTTP the start-URL JSON
// on /start and any other path from the file of that name under dataDir (404 when there is none).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using com.dalreTia.convert;
using com.dalreTia.message;
using com.dalreTia.utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RP46sknywlTKWfveRQ;

namespace MQServer
{
	/// <summary>One type-98 request as the server received it.</summary>
	public class ReceivedRequest
	{
		public string Destination;
		public string SvrID;
		public string ReplyTo;
		public string SignalID;
		/// <summary>The request's JSON text (field 3, unzipped when field 5 says so); null when absent.</summary>
		public string Body;
	}

	/// <summary>A list that many threads add to and read; enumeration walks a snapshot.</summary>
	public class SyncList<T> : ICollection<T>
	{
		private readonly List<T> items = new List<T>();
		public void Add(T item) { lock (items) items.Add(item); }
		public void Clear() { lock (items) items.Clear(); }
		public bool Contains(T item) { lock (items) return items.Contains(item); }
		public bool Remove(T item) { lock (items) return items.Remove(item); }
		public void CopyTo(T[] array, int index) { lock (items) items.CopyTo(array, index); }
		public bool IsReadOnly { get { return false; } }
		public int Count { get { lock (items) return items.Count; } }
		public T this[int index] { get { lock (items) return items[index]; } }
		public T[] ToArray() { lock (items) return items.ToArray(); }
		public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)ToArray()).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class MQServer
	{
		private class Link
		{
			public TcpClient Tcp;
			public Stream Stream;
			public int ConnId;
			public volatile bool LoggedIn;
		}

		private TcpListener tcp;
		private TcpListener http;
		private readonly List<Link> links = new List<Link>();
		/// <summary>Session ids handed out in LoginResults, for the SID login after a reconnect.</summary>
		private readonly ConcurrentDictionary<string, string> sids = new ConcurrentDictionary<string, string>();
		private int nextConnId;
		private int pings;
		private int logins;
		private volatile bool running;

		public MQServer(string dataDir)
		{
			DataDir = dataDir;
			string keyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RSAPrivateKey.xml");
			PrivateKey = File.Exists(keyFile) ? File.ReadAllText(keyFile) : null;
		}

		/// <summary>Folder of reply bodies, one file per destination: &lt;destination&gt;.json. May be null.</summary>
		public string DataDir { get; private set; }
		/// <summary>User name to password; logins of anyone else are refused.</summary>
		public IDictionary<string, string> Users { get; } = new ConcurrentDictionary<string, string>();
		/// <summary>Users who must complete their profile and set a new password: their login is answered 0002, their login2 sets the password.</summary>
		public ICollection<string> ProfilePending { get; } = new SyncList<string>();
		/// <summary>The RSA private key (XML) that decrypts the password of an isEncrypt login; the client's RSACert.json holds its public half.</summary>
		public string PrivateKey { get; set; }
		/// <summary>JSON merged over the default LoginResult pushed after an accepted login (null: the default alone).</summary>
		public string LoginResultJson { get; set; }
		/// <summary>Start-URL JSON served over HTTP (null: {Code,Msg,Data{Client:"127.0.0.1:Port",ClientUpdate,Web,App}}).</summary>
		public string StartUrlJson { get; set; }
		public int Port { get; private set; }
		public int HttpPort { get; private set; }
		public SyncList<ReceivedRequest> Requests { get; } = new SyncList<ReceivedRequest>();
		/// <summary>Topics of type-17 subscriptions and of snapshot (signal) requests, in arrival order.</summary>
		public SyncList<string> Subscriptions { get; } = new SyncList<string>();
		public int PingCount { get { return pings; } }
		/// <summary>Logins accepted so far.</summary>
		public int LoginCount { get { return logins; } }

		/// <summary>Reads "user=password" lines; empty lines and lines starting with # are skipped; "*user=password" marks a user in ProfilePending.</summary>
		public void LoadUsers(string usersFile)
		{
			foreach (string line in File.ReadAllLines(usersFile, Encoding.UTF8))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
				{
					string user = line.Substring(0, eq).Trim().TrimStart('*');
					Users[user] = line.Substring(eq + 1).Trim();
					if (line.StartsWith("*"))
					{
						ProfilePending.Add(user);
					}
				}
			}
		}

		/// <summary>Listens on free loopback ports; see Port and HttpPort.</summary>
		public void Start()
		{
			Start(0, 0);
		}

		public void Start(int port, int httpPort)
		{
			tcp = new TcpListener(IPAddress.Loopback, port);
			tcp.Start();
			http = new TcpListener(IPAddress.Loopback, httpPort);
			http.Start();
			Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
			running = true;
			Run(() => AcceptLoop(tcp, ServeLink));
			Run(() => AcceptLoop(http, ServeHttp));
		}

		public void Stop()
		{
			running = false;
			try { tcp.Stop(); } catch (Exception) { }
			try { http.Stop(); } catch (Exception) { }
			DropClients();
		}

		/// <summary>Closes every live link; clients then reconnect and log in again.</summary>
		public void DropClients()
		{
			Link[] all;
			lock (links)
			{
				all = links.ToArray();
			}
			foreach (Link link in all)
			{
				Close(link);
			}
		}

		/// <summary>Sends a type-97 push of the JSON on the topic to every logged-in link.</summary>
		public void Push(string topic, string json)
		{
			Link[] all;
			lock (links)
			{
				all = links.ToArray();
			}
			foreach (Link link in all)
			{
				if (link.LoggedIn)
				{
					try { Send(link, PushMessage(topic, json)); } catch (Exception) { Close(link); }
				}
			}
		}

		private static void Run(ThreadStart work)
		{
			Thread t = new Thread(work);
			t.IsBackground = true;
			t.Start();
		}

		private void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
		{
			while (running)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
				Run(() => serve(client));
			}
		}

		private void ServeLink(TcpClient client)
		{
			Link link = new Link { Tcp = client, Stream = client.GetStream(), ConnId = Interlocked.Increment(ref nextConnId) };
			lock (links)
			{
				links.Add(link);
			}
			byte[] buf = new byte[1 << 17];
			int have = 0;
			try
			{
				while (running)
				{
					if (have == buf.Length)
					{
						Array.Resize(ref buf, buf.Length * 2);
					}
					int n = link.Stream.Read(buf, have, buf.Length - have);
					if (n <= 0)
					{
						break;
					}
					have += n;
					while (have >= 3)
					{
						MessageConverter.strByte2MsgOutput output = MessageConverter.Byte2VaildMsg(new BufferByte(), buf, have);
						IMessage msg = output.oMessage;
						for (int i = 0; msg != null && i < output.iMessageNumber; i++, msg = msg.linkMessage())
						{
							Handle(link, msg);
						}
						if (output.iVaildByte < 1)
						{
							break;
						}
						have -= output.iVaildByte;
						Array.Copy(buf, output.iVaildByte, buf, 0, have);
					}
				}
			}
			catch (Exception e)
			{
				if (running)
				{
					Console.WriteLine("MQServer: link " + link.ConnId + " ended: " + e.Message);
				}
			}
			Close(link);
		}

		private void Close(Link link)
		{
			lock (links)
			{
				links.Remove(link);
			}
			link.LoggedIn = false;
			try { link.Tcp.Close(); } catch (Exception) { }
		}

		private void Handle(Link link, IMessage msg)
		{
			switch (msg.MessageType)
			{
				case ConstsMessage.MSG_TYPE_CTRL_HB:
					Interlocked.Increment(ref pings);
					ControlMessage pong = new ControlMessage();
					pong.MessageType = ConstsMessage.MSG_TYPE_CTRL_HB;
					Send(link, pong);
					break;
				case ConstsMessage.MSG_TYPE_CTRL_LOGIN:
					Login(link, (ControlMessage)msg);
					break;
				case ConstsMessage.MSG_TYPE_CTRL_SUB:
					foreach (string topic in msg.MessageBody.getString(MessageRecord.TAG_NAME_VALUE).Split(';'))
					{
						Subscriptions.Add(topic);
					}
					break;
				case ConstsMessage.MSG_TYPE_CTRL_LOGOUT:
					Close(link);
					break;
				case ConstsMessage.MSG_TYPE_DATA_REQ:
					Answer(link, (Message)msg);
					break;
			}
		}

		private void Login(Link link, ControlMessage msg)
		{
			MessageBody body = msg.MessageBody;
			string user = null, sid = null, error = null, method = "login", password = null;
			try
			{
				switch (msg.ControlCode)
				{
					case ConstsMessage.CTRL_CODE_LOGIN:
						user = body.getString(MessageRecord.TAG_USERNAME_VALUE);
						error = CheckUser(user, body.getString(MessageRecord.TAG_PASSWORD_VALUE));
						break;
					case ConstsMessage.CTRL_CODE_LOGIN_VS:
						// The program's login: {"method","isEncrypt","parameter":{"userName","password",...}};
						// login2 sets the new password of a user who must complete the profile.
						JObject info = JObject.Parse(body.getString(MessageRecord.FldParaValue1));
						method = (string)info["method"] ?? method;
						JObject param = info["parameter"] as JObject ?? new JObject();
						user = (string)param["userName"];
						password = "Y".Equals((string)info["isEncrypt"]) ? Decrypt((string)param["password"]) : (string)param["password"];
						if (method == "login2")
						{
							error = user == null || !ProfilePending.Remove(user) || string.IsNullOrEmpty(password) ? "no profile to complete" : null;
							if (error == null)
							{
								Users[user] = password;
							}
							break;
						}
						error = CheckUser(user, password);
						break;
					case ConstsMessage.CTRL_CODE_LOGIN_SID:
						sid = body.getString(MessageRecord.TAG_SAT_VALUE);
						if (!sids.TryGetValue(sid, out user))
						{
							error = "unknown session";
						}
						break;
					default:
						error = "unsupported login code " + msg.ControlCode;
						break;
				}
			}
			catch (Exception e)
			{
				error = "bad login message: " + e.Message;
			}

			JObject result = new JObject();
			bool profile = error == null && method == "login" && ProfilePending.Contains(user);
			result["Code"] = error != null ? "0003" : profile ? "0002" : "0001";
			result["Msg"] = error ?? "ok";
			result["method"] = method;
			result["type"] = "login";
			result["ServerTime"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			ControlMessage reply = new ControlMessage();
			reply.MessageType = ConstsMessage.MSG_TYPE_CTRL_LOGIN;
			reply.ControlCode = ConstsMessage.CTRL_CODE_LOGIN_RESULT;
			if (error == null)
			{
				result["userId"] = result["userName"] = result["Name"] = user;
				if (profile)
				{
					// The link is let in, so the client does not retry, but no session starts: the
					// client closes it and asks for the profile and a new password (login2).
					result["phone"] = result["email"] = result["institution_cn"] = "";
				}
				else
				{
					result["sid"] = sid ?? Guid.NewGuid().ToString("N");
					if (LoginResultJson != null)
					{
						result.Merge(JObject.Parse(LoginResultJson));
					}
					sids[(string)result["sid"]] = user;
				}
				reply.MessageBody.addInt(MessageRecord.TAG_RESULT_VALUE, 1);
				reply.MessageBody.addInt(MessageRecord.TAG_LOGIN_CONNID, link.ConnId);
				Send(link, reply);
				if (!profile)
				{
					link.LoggedIn = true;
					Interlocked.Increment(ref logins);
				}
				Send(link, PushMessage(ConstsMessage.TOPIC_ATS_LOGIN, result.ToString(Formatting.None)));
			}
			else
			{
				// The LoginResult goes first: after the refusal the client stops reading this link.
				Send(link, PushMessage(ConstsMessage.TOPIC_ATS_LOGIN, result.ToString(Formatting.None)));
				reply.MessageBody.addInt(MessageRecord.TAG_RESULT_VALUE, com.dalreTia.event_c.IEventListener.ERR_CONNECTION_USER_PASSWD);
				reply.MessageBody.addString(MessageRecord.TAG_ERROR_VALUE, error);
				Send(link, reply);
			}
			Console.WriteLine("MQServer: " + method + " of " + user + " on link " + link.ConnId + ": " + (error ?? (profile ? "profile to complete" : "accepted")));
		}

		private string CheckUser(string user, string password)
		{
			string known;
			if (user == null || !Users.TryGetValue(user, out known))
			{
				return "unknown user";
			}
			return known == password ? null : "wrong password";
		}

		/// <summary>The password as the client's EncrypterHelper.getEncryptDic encrypted it (RSA, Base64); null when it does not decrypt.</summary>
		private string Decrypt(string password)
		{
			try
			{
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
				{
					rsa.FromXmlString(PrivateKey);
					return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(password), false));
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void Answer(Link link, Message request)
		{
			MessageBody body = request.MessageBody;
			bool split = body.haseField(0) != 0;
			// Of a request split into parts (field 0 holds the part header), the first part answers.
			if (split && (body.getBytes(0)[1] != 0 || body.getBytes(0)[2] != 0))
			{
				return;
			}
			string text = split ? null : Utils.getContent(body);
			Requests.Add(new ReceivedRequest { Destination = request.Destination, SvrID = request.SvrID, ReplyTo = request.ReplyTo, SignalID = request.SignalID, Body = text });
			if (request.Destination == QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4406))
			{
				// A snapshot request names its topics the way ClientSession.sendSignalRequest joins them.
				string head = QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4442), tail = QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4460) + QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4466);
				if (text != null && text.StartsWith(head) && text.EndsWith(tail))
				{
					foreach (string topic in text.Substring(head.Length, text.Length - head.Length - tail.Length).Split(new string[] { QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4450) }, StringSplitOptions.None))
					{
						Subscriptions.Add(topic);
					}
				}
			}
			Message reply = request.createReplyMessage();
			PutJson(reply.MessageBody, ReplyBody(request.Destination));
			Send(link, reply);
		}

		private string ReplyBody(string destination)
		{
			try
			{
				string file = Path.Combine(DataDir, destination + ".json");
				if (File.Exists(file))
				{
					return File.ReadAllText(file, Encoding.UTF8);
				}
			}
			catch (Exception)
			{
			}
			return "{}";
		}

		/// <summary>Field 5 the encode flag, field 3 the text (gzipped from the client's own size limit up), field 7 the send time.</summary>
		private static void PutJson(MessageBody body, string json)
		{
			if (json.Length >= Message.MAX_GROUP_FIELD_LENGTH)
			{
				body.addInt(MessageRecord.FldEncode, 1);
				body.addBytes(MessageRecord.FldParaValue1, Utils.gzipStr(json));
			}
			else
			{
				body.addInt(MessageRecord.FldEncode, 0);
				body.addString(MessageRecord.FldParaValue1, json);
			}
			body.addString(MessageRecord.FldSendTime, DateTime.Now.ToString("yyyyMMdd HH:mm:ss"));
		}

		private static Message PushMessage(string topic, string json)
		{
			Message msg = new Message();
			msg.Destination = topic;
			PutJson(msg.MessageBody, json);
			return msg;
		}

		private void Send(Link link, IMessage msg)
		{
			byte[] frame = MessageConverter.getWsStream(MessageConverter.msg2Byte(new BufferByte(), new BufferByte(), msg), new BufferByte());
			lock (link)
			{
				link.Stream.Write(frame, 0, frame.Length);
				link.Stream.Flush();
			}
		}

		private void ServeHttp(TcpClient client)
		{
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 5000;
					byte[] buf = new byte[8192];
					int have = 0;
					while (have < buf.Length && Encoding.ASCII.GetString(buf, 0, have).IndexOf("\r\n\r\n") < 0)
					{
						int n = stream.Read(buf, have, buf.Length - have);
						if (n <= 0)
						{
							break;
						}
						have += n;
					}
					// "GET /path HTTP/1.1": /start gives the start JSON, any other path the file of that name under DataDir.
					string path = Uri.UnescapeDataString(Encoding.ASCII.GetString(buf, 0, have).Split(' ')[1].Split('?')[0]).TrimStart('/');
					string file = DataDir == null ? null : Path.Combine(DataDir, path);
					byte[] body = path == "start" ? Encoding.UTF8.GetBytes(StartUrlJson ?? DefaultStartUrl()) : file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
					string status = body == null ? "404 Not Found" : "200 OK";
					body = body ?? new byte[0];
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
					stream.Flush();
				}
			}
			catch (Exception)
			{
			}
		}

		private string DefaultStartUrl()
		{
			string web = "http://127.0.0.1:" + HttpPort;
			JObject data = new JObject();
			data["Client"] = "127.0.0.1:" + Port;
			data["ClientUpdate"] = web + "/update";
			data["Web"] = web;
			data["App"] = "";
			JObject start = new JObject();
			start["Code"] = "0000";
			start["Msg"] = "ok";
			start["Data"] = data;
			return start.ToString(Formatting.None);
		}
	}
}
