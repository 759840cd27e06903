/*
 * Relays one application's subscriptions, unsubscriptions and sends to an MQIIIOneClient and
 * re-raises its incoming messages as MQMessage events tagged with AppName. The constructor does
 * not set _mqClient, so it must be assigned before any subscribe or send call.
 */
using System;
using com.dalreTia.client;
using com.dalreTia.event_c;
using com.dalreTia.message;
using com.dalreTia.utils;



namespace Brivalin.MQIII
{
	public class MessageHandler : IDisposable
	{
		public delegate void OnMQMessageDelegate(string appName, string topic, Message msg);
		public string AppName {get;set;}

		public MQIIIOneClient _mqClient {get;set;}
		MQIIIManager mqManager;
		
		public MessageHandler(MQIIIManager manager, string appName)
		{
			mqManager = null;
			mqManager = manager;
			AppName = appName;
		}
		
		/// <summary>
		/// Passes this handler to the client along with the server and signal IDs, so that
		/// handler's onMessage can receive messages for these topics.
		/// </summary>
		public void subscribe(String[] topics, string svrID, string signalID)
		{
			_mqClient.subscribe(topics, this, svrID, signalID);
		}

		/// <summary>
		/// The true flag subscribes; UnsubscribeTopics passes false through the same client call.
		/// </summary>
		public void SubscribeTopics(String[] topics)
		{
			_mqClient.Subscribe(topics, this, true);
		}

		public void UnsubscribeTopics(String[] topics)
		{
			_mqClient.Subscribe(topics, this, false);
		}
		
		public bool SendMessage(Message msg)
		{
			return _mqClient.SendMessage(msg);
		}
		
		public event OnMQMessageDelegate MQMessage;

		/// <summary>
		/// Does nothing when no handler is attached to MQMessage; otherwise it prefixes AppName so
		/// one listener can tell several handlers apart.
		/// </summary>
		public void onMessage(string topic, Message msg)
		{
			if (MQMessage != null)
			{
				MQMessage(AppName, topic, msg);
			}
		}

		void IDisposable.Dispose()
		{
		}
	}
}
