/*
 * Keeps one process-wide registry of MQIIIOneClient instances keyed by application name, and
 * routes requests, one-way sends and message-handler registration to the client for a given name.
 * When Manylinkmode is false, every lookup uses DefaultAppName instead of the caller's name, so
 * all traffic shares one client, while the caller's name is still written into each message's
 * SvrID. In this code clients are added to the registry only by StartDefaultServer, so
 * DefaultAppName must be set before starting. Handlers are cached separately under the resolved
 * name plus handler ID. Connection status changes are logged and then raised through
 * MQConnectionEvent.
 */
using System;
using System.Collections;
using System.Threading;
using com.dalreTia.message;
using com.dalreTia.client;
using com.dalreTia.event_c;
using com.dalreTia.utils;

namespace Brivalin.MQIII
{
	/// <summary>
	/// Sealed, with a private constructor and an eagerly created static instance, so Instance is
	/// the only MQIIIManager there is.
	/// </summary>
	public sealed class MQIIIManager : IDisposable
	{
		//static itself
		private static readonly MQIIIManager smInstance = new MQIIIManager();

		//static function
		public static MQIIIManager Instance
		{
			get { return smInstance; }
		}

		/// <summary>
		/// Maps each resolved application name to its MQIIIOneClient; StartDefaultServer and
		/// StopDefaultServer also lock on this around their lookup-then-modify steps.
		/// </summary>
		private Hashtable mNameToClientMap = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// Static, so it is shared process-wide, and changing it changes how every later lookup
		/// resolves names.
		/// </summary>
		private static bool _manylinkmode = false;
		private MessageHandler mMQHandler = null;
		private int mMaxResubCount = 50;

		private static String _DefaultAppName = null;
		public static bool Manylinkmode
		{
			get
			{
				return _manylinkmode;
			}
			set
			{
				_manylinkmode = value;
			}
		}
		public static String DefaultAppName
		{
			get
			{
				return _DefaultAppName;
			}
			set
			{
				_DefaultAppName = value;
			}
		}

		public void setMaxResubCount(int maxResubCount)
		{
			mMaxResubCount = maxResubCount;
		}

		public int getMaxResubCount()
		{
			return mMaxResubCount;
		}

		/// <summary>
		/// Keyed by resolved app name joined directly to the handler ID, e.g. "Main" and "1001"
		/// give "Main1001".
		/// </summary>
		private Hashtable mHandlers = Hashtable.Synchronized(new Hashtable());

		private MQIIIManager()
		{
			IsStart = false;
		}

		public MessageHandler MQHandler
		{
			get { return mMQHandler; }
		}

		/// <summary>
		/// Example: with Manylinkmode false and DefaultAppName "Main", getAppName("Quote") returns
		/// "Main"; with Manylinkmode true it returns "Quote".
		/// </summary>
		private String getAppName(String appName)
		{
			return Manylinkmode ? appName : DefaultAppName;
		}		

		/// <summary>
		/// Returns false when no client exists for the resolved name, and also when the check
		/// throws, because the empty catch swallows any exception.
		/// </summary>
		public bool RequestEnabled(String appName)
		{
			try
			{
				String app = this.getAppName(appName);
				MQIIIOneClient client = (MQIIIOneClient)mNameToClientMap[app];
				if (client != null)
					return client.RequestEnabled();
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// 可以向服务器发送请求消息，并等待服务器返回响应消息
		/// </summary>
		/// <param name="reqMsg">是需要发送的请求消息</param>
		/// <returns>返回的响应消息</returns>
		public com.dalreTia.message.Message RequestMessage(String appName, com.dalreTia.message.Message reqMsg)
		{
			return RequestMessage(appName, reqMsg, -1, false);
		}

		/// <summary>
		/// 可以向服务器发送请求消息，并等待服务器返回响应消息
		/// </summary>
		/// <param name="reqMsg">是需要发送的请求消息</param>
		/// <param name="waitLogin">是否等待登陆，当waitLogin=true时，一直等待没有登陆成功的时间无限大，直到与服务登陆成功，或者用户终止。</param>
		/// <returns>返回的响应消息</returns>
		public com.dalreTia.message.Message RequestMessage(String appName, com.dalreTia.message.Message reqMsg, bool waitLogin)
		{
			return RequestMessage(appName, reqMsg, -1, waitLogin);
		}

		/// <summary>
		/// 可以向服务器发送请求消息，并等待服务器返回响应消息
		/// </summary>
		/// <param name="reqMsg">是需要发送的请求消息</param>
		/// <param name="waitTime">等待服务响应的最大时间，当超过这个时间时服务还没有响应则本次操作超时返回null值</param>
		/// <returns>返回的响应消息</returns>
		public com.dalreTia.message.Message RequestMessage(String appName, com.dalreTia.message.Message reqMsg, long waitTime)
		{
			return RequestMessage(appName, reqMsg, waitTime, false);
		}
		
		/// <summary>
		/// 可以向服务器发送请求消息，并等待服务器返回响应消息
		/// </summary>
		/// <param name="reqMsg">是需要发送的请求消息</param>
		/// <param name="waitTime">等待服务响应的最大时间，当超过这个时间时服务还没有响应则本次操作超时返回null值</param>
		/// <param name="waitLogin">是否等待登陆，当waitLogin=true时，一直等待没有登陆成功的时间无限大，直到与服务登陆成功，或者用户终止。</param>
		/// <returns>返回的响应消息</returns>
		public com.dalreTia.message.Message RequestMessage(String appName, com.dalreTia.message.Message reqMsg, long waitTime,bool waitLogin)
		{
			// Resolves the client and, when waitLogin is true, polls RequestEnabled once a second
			// with no upper bound. It then sets SvrID and sends. Any negative waitTime, not only
			// -1, selects the client's overload without a timeout. A missing client, or any
			// exception including a null reqMsg, yields null.
			try
			{
				String app = this.getAppName(appName);
				MQIIIOneClient client = (MQIIIOneClient)mNameToClientMap[app];
				if (client != null)
				{
					if (waitLogin)
					{
						// This loop blocks the calling thread and ends only when the client
						// reports enabled or an exception escapes.
						while (!client.RequestEnabled())
						{
							System.Threading.Thread.Sleep(1000);
						}
					}
					// SvrID gets the unresolved appName rather than app, so in single-link mode
					// the message still carries the caller's name while travelling over the
					// default client.
					reqMsg.SvrID = appName;
					if (waitTime > -1)
						return client.RequestMessage(reqMsg, waitTime);
					else
						return client.RequestMessage(reqMsg);
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// 向服务发送消息，channel连接如果一切正常则返回true，如果发送出错则返回false
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		public bool SendMessage(String appName, com.dalreTia.message.Message msg)
		{
			// Unlike RequestMessage, nothing here is caught; false comes only from a missing
			// client or from the client's own result.
			String app = this.getAppName(appName);
			MQIIIOneClient mqClient = (MQIIIOneClient)mNameToClientMap[app];
			if (mqClient != null)
			{
				msg.SvrID = appName;
				return mqClient.SendMessage(msg);
			}
			return false;
		}

		/// <summary>
		/// 注册某个ID的消息处理器
		/// </summary>
		/// <param name="handlerID">注册Handler的ID，这个ID是消息内部的ID</param>
		/// <returns>返回这个ID对应的消息处理对象</returns>
		public MessageHandler RegisterHandler(String handlerID)
		{
			// Passes DefaultAppName, so in many-link mode these handlers are registered under the
			// default application.
			return RegisterHandler(DefaultAppName, handlerID);
		}
		
		/// <summary>
		/// 注册某个ID的消息处理器
		/// </summary>
		/// <param name="appName">服务的ID</param>
		/// <param name="handlerID">注册Handler的ID，这个ID是消息内部的ID</param>
		/// <returns>返回这个ID对应的消息处理对象</returns>
		public MessageHandler RegisterHandler(String appName, String handlerID)
		{
			MessageHandler handler = null;
			String app = this.getAppName(appName);
			String key = app + handlerID;
			// The first call for a key creates the handler and attaches it to the client if one
			// already exists; later calls return the cached handler. A handler registered before
			// its client is created is cached but is not attached by this method.
			if (!mHandlers.ContainsKey(key))
			{
				// The handler receives the caller's appName, not the resolved one.
				handler = new MessageHandler(this, appName);
				mHandlers.Add(key, handler);
				MQIIIOneClient cli = (MQIIIOneClient)mNameToClientMap[app];
				if (cli != null)
				{
					cli.addMessageHandler(handler);
				}
			}
			else
			{
				handler = (MessageHandler)mHandlers[key];
			}
			return handler;
		}

		public delegate void OnMQConnectionEventDelegate(String appName, MQIIIEventStatus status);
		public event OnMQConnectionEventDelegate MQConnectionEvent;

		/// <summary>
		/// Logs first, then raises the event synchronously on the calling thread; with no
		/// subscribers it only logs.
		/// </summary>
		public void DispatchingMQConnectionEvent(String appName, MQIIIEventStatus status)
		{
			INFO("appName:" + appName + " connectionEvent is :" + status);
			if (MQConnectionEvent != null)
			{
				MQConnectionEvent(appName, status);
			}
		}
		
		public bool IsStart
		{
			get;
			set;
		}
		
		/// <summary>
		/// 开始服务
		/// </summary>
		public void StartDefaultServer(ClientInfo info, IMessageListener loginListener)
		{
			lock (this)
			{
				String appName = DefaultAppName;
				MQIIIOneClient mqClient = (MQIIIOneClient)mNameToClientMap[appName];
				// An existing client for DefaultAppName is reused: its listener and ClientInfo are
				// replaced and Start is called again, so repeated calls never add a second entry.
				if (mqClient == null)
				{
					mqClient = new MQIIIOneClient(this, appName, info);
					mNameToClientMap.Add(appName, mqClient);
				}
				mqClient.LoginListener = loginListener;
				mqClient.CInfo = info;
				mqClient.Start();
				if (!Manylinkmode && mNameToClientMap.Count > 0)
				{
					return;
				}
			}
		}

		/// <summary>
		/// 停止默认服务
		/// </summary>
		public void StopDefaultServer()
		{
			lock (this)
			{
				// Stops and removes only the default client; in many-link mode any other clients
				// remain in the map.
				MQIIIOneClient toStopClient = (MQIIIOneClient)mNameToClientMap[DefaultAppName];
				if (toStopClient != null)
				{
					toStopClient.Stop();
					mNameToClientMap.Remove(DefaultAppName);
				}
			}
		}
		
		/// <summary>
		/// 停止服务；经常可以释放一些没有释放的资源
		/// </summary>
		public void Stop()
		{
			// Stops every client but leaves them in the map; an exception from one client is
			// printed and the remaining clients are still stopped.
			this.IsStart = false;
			foreach(MQIIIOneClient c in mNameToClientMap.Values)
			{
				try
				{
				  c.Stop();
				}
				catch(System.Exception e)
				{
					System.Console.WriteLine(e);
				}
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Clears the registry without calling Stop on any client.
		/// </summary>
		void IDisposable.Dispose()
		{
			mNameToClientMap.Clear();
		}

		#endregion

		public static void INFO(String message)
		{
			CLog.printInfo("[Daemon][log][DAEMON]" + message);
		}
		
		/// <summary>
		/// WARN and ERROR both call printError with the same two numeric arguments and the same
		/// prefix, so their output is written identically.
		/// </summary>
		public static void WARN(String message)
		{
			CLog.printError(101, 1, "[Daemon][log][DAEMON]" + message);
		}
		
		public static void ERROR(String message)
		{
			CLog.printError(101, 1, "[Daemon][log][DAEMON]" + message);
		}


		public static void WARN(String message, System.Exception e)
		{
			CLog.printError(101, 1, "[Daemon][log][DAEMON]" + message + " Exception:" + e);
		}

		public static void ERROR(String message, Exception e)
		{
			CLog.printError(101, 1, "[Daemon][log][DAEMON]" + message + " Exception:" + e);
		}

		private class HandlerEntry
		{
			public String[] HandlerIDs
			{
				get;
				set;
			}

			public bool Subscribed
			{
				get;
				set;
			}

			public String AppName
			{
				get;
				set;
			}

			public MessageHandler Handler
			{
				get;
				set;
			}
		}
	}
}
