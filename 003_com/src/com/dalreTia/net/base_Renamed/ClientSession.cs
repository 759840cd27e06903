/*
 * Runs a client session's subscribe, unsubscribe, request and inbound-message work on one
 * background thread. Public calls check their arguments and the connected flag, wrap the work in a
 * SessionTask, enqueue it and signal an AutoResetEvent. runTaskLoop drains the queue through
 * processTask, which registers or removes listeners on the inbound processor and talks to the
 * MessageProcessor. A signal subscription sends a request with a temporary reply destination
 * recorded in CSubscribeImageHandler. When the reply arrives, that handler unpacks it into one
 * push message per destination and feeds them to the inbound processor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Runtime.CompilerServices;
using com.dalreTia.utils;
using com.dalreTia.client;
using com.dalreTia.message;
using com.dalreTia.convert;
using com.dalreTia.messagemgr;
using com.dalreTia.event_c;

using RP46sknywlTKWfveRQ;
using Ats.Foundation.Message;


namespace com.dalreTia.net.base_Renamed
{
	/// <summary>
	/// Plain holder pairing a byte array with a length, both empty until set.
	/// </summary>
	public class CParseResult
	{
		public byte[] bData;
		public int nLeng;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CParseResult()
		{
			bData = null;
			nLeng = 0;
		}
	}

	public class ClientSession : IClientSession
	{
		/// <summary>
		/// These three codes and the TASK_ constants are all distinct, so processTask's if-chain
		/// sends each task to exactly one branch.
		/// </summary>
		const short cmdSendMsg = 0x200;
		const short cmdSendRequest = 0x201;
		const short cmdReceiveMsg = 0x202;

		private const int EVENT_CONNECTED = 7;
		private const int EVENT_BROKEN = 2;
		private const int MODE_PASSIVE = 2;

		private const short TASK_SUBSCRIBE = 17;
		private const short TASK_UNSUBSCRIBE = 18;
		private const short TASK_CONNECTED = 19;
		private const short TASK_RESET_LISTENERS = 20;
		private const short SUB_BASIC = 13;
		private const short SUB_REMOVE = 14;
		private const short SUB_SIGNAL = 20;

		private const int LOG_PAGE_PROCESSING = 290;
		private const int LOG_LEVEL_COMMON = 0;
		private const int LOG_LEVEL_ERROR = 1;

		private const int MSG_TYPE_REQUEST_SIGNAL = 98;
		private const int P2P_TYPE_P2P = 1;
		private const int BODY_T_INT = 5;
		private const int BODY_T_STRING = 3;
		private const int ACK_SIGNAL = 0;

		short sendMsgType = cmdSendMsg;
		short sendRequestType = cmdSendRequest;
		short receiveMsgType = cmdReceiveMsg;
		/// <summary>
		/// Written by onEvent and read by the caller-side checks and by the worker thread's
		/// unsubscribe step, so it reflects the state at the moment it is read.
		/// </summary>
		bool isConnected = false;
		private int connectionId = 0;
		private int sessionId = 0;
		private int tempDestinationCounter = 0;

		private MessageProcessor messageProcessor = null;
		private MessageProcessorIn processorIn = null;
		private ArrayList reservedList = null;
		private Thread workerThread = null;
		private Queue taskQueue = null;
		private AutoResetEvent taskEvent = new AutoResetEvent(false);
		/// <summary>
		/// Set only by setReconnectMode with mode 2 and never cleared; while true, a broken
		/// connection keeps the registered listeners.
		/// </summary>
		private bool isPassiveReconnect = false;
		private CSubscribeImageHandler subscribeImageHandler = null;
		private CRequestHandler requestHandler = null;

		public virtual int SessionID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sessionId;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClientSession(int iConnID, int sessionID, MessageProcessor msgProcessor)
		{
			connectionId = iConnID;
			sessionId = sessionID;
			messageProcessor = msgProcessor;
			processorIn = messageProcessor.getProcessorIn();
			subscribeImageHandler = new CSubscribeImageHandler(messageProcessor, this);
			requestHandler = new CRequestHandler(messageProcessor, this);

			// The queue is synchronized because callers enqueue from their own threads while the
			// worker thread dequeues.
			taskQueue = Queue.Synchronized(new Queue());
			workerThread = new Thread(new ThreadStart(runTaskLoop));
			// Being a background thread, the worker does not keep the process alive; its loop
			// never exits on its own.
			workerThread.IsBackground = true;
			workerThread.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setConnectID(int nConnectionID)
		{
			connectionId = nConnectionID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onEvent(int nevent)
		{
			// The connected task does nothing in processTask; enqueuing it only wakes the worker.
			if (nevent == EVENT_CONNECTED)
			{
				isConnected = true;
				SessionTask connectedTask = new SessionTask();
				connectedTask.taskType = TASK_CONNECTED;
				taskQueue.Enqueue(connectedTask);
				taskEvent.Set();
			}
			else
			{
				isConnected = false;
				// Any event other than 7 marks the session disconnected, but only event 2 without
				// passive reconnect clears every listener on the inbound processor.
				if (nevent == EVENT_BROKEN)
				{
					if (!isPassiveReconnect)
					{
						SessionTask resetTask = new SessionTask();
						resetTask.taskType = TASK_RESET_LISTENERS;
						taskQueue.Enqueue(resetTask);
						taskEvent.Set();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setReconnectMode(int nMode)
		{
			if (nMode == MODE_PASSIVE)
			{
				isPassiveReconnect = true;
			}
		}

		/// <summary>Hands an inbound message to the session's processor.</summary>
		internal void addInMessage(Message message)
		{
			messageProcessor.addInMessage(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRequestHandler getRequstManager()
		{
			return requestHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void addCriticalMessage(IMessage message)
		{
			SessionTask task = new SessionTask();
			task.taskType = sendMsgType;
			task.data = message;
			taskQueue.Enqueue(task);
			taskEvent.Set();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void processTask(SessionTask task)
		{
			// Inbound messages queued by addCriticalMessage are handed to the processor here, on
			// the worker thread.
			if (task.taskType == sendMsgType)
			{
				IMessage message = (IMessage)task.data;
				messageProcessor.addInMessage(message);
			}
			else if (task.taskType == sendRequestType)
			{ //add request
				// The request is registered with the request handler before the message is sent.
				requestHandler.addRequest((Message)task.data, (MessageRequestor)task.requestor);
				messageProcessor.sendMessage((Message)task.data);
			}
			else if (task.taskType == TASK_CONNECTED)
			{
				return;
			}
			else if (task.taskType == TASK_RESET_LISTENERS)
			{
				processorIn.clearListener();
			}
			else
			{
				// Every task type not matched above is taken to carry a cSubParameter; a subscribe
				// with a subType other than 13 or 20 does nothing.
				cSubParameter subParam = (cSubParameter)task.data;
				if (task.taskType == TASK_SUBSCRIBE) //subscribe
				{
					if (task.subType == SUB_BASIC)
					{
						// Listeners are registered before the subscription is sent, so a push
						// that follows it at once finds them.
						foreach (string str in subParam.destinations)
						{
							listenerAdded(str, subParam.listener);
						}
						// Plain subscriptions go straight to the processor; signal subscriptions
						// below send a request message instead.
						messageProcessor.subscribe(subParam.destinations);
					}
					else if (task.subType == SUB_SIGNAL)
					{
						foreach (string str in subParam.destinations)
						{
							listenerAdded(str, subParam.listener);
						}

						sendSignalRequest(subParam);
					}
				}
				else if (task.taskType == TASK_UNSUBSCRIBE)
				{ //unsubscribe
					// Local listeners are always removed, but the server is told only if the
					// session is still connected when the task runs.
					foreach (string str in subParam.destinations)
					{
						listenerRemove(str, subParam.listener);
					}
					if (isConnected)
					{
						messageProcessor.unsubscribe(subParam.destinations);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void runTaskLoop()
		{
			while (true)
			{
				SessionTask task = null;
				// If a task is enqueued after the count check but before WaitOne, its Set has
				// already signalled the event, so WaitOne returns at once and the next pass
				// dequeues it.
				if (taskQueue.Count > 0)
				{
					task = (SessionTask)taskQueue.Dequeue();
				}
				else
				{
					taskEvent.WaitOne();
				}
				if (task == null)
				{
					// After a wait there is no task yet, so the loop goes back to check the queue.
					continue;
				}
				try
				{
					processTask(task);
				}
				catch (Exception e)
				{
					// A failing task is logged and the loop moves on, so one bad task cannot stop
					// the worker.
					CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_COMMON, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4358) + e);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void sendSignalRequest(cSubParameter subParam)
		{
			Message message = new Message();
			message.Destination = QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4406);
			// The reply topic is unique per call because createTemporaryDestination appends an
			// incrementing counter.
			string topic = createTemporaryDestination(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4406));
			message.ReplyTo = topic;
			message.SvrID = subParam.serverId;
			message.SignalID = subParam.signalId;
			message.p2pType = P2P_TYPE_P2P;
			message.MessageType = MSG_TYPE_REQUEST_SIGNAL;

			StringBuilder destBuffer = new StringBuilder(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4442));
			int destCount = subParam.destinations.Count;
			int count = 0;
			// Puts one separator between entries and a different closing text after the last; for
			// destinations a and b the string is prefix, a, separator, b, closing text, suffix.
			foreach (string des in subParam.destinations)
			{
				count++;
				destBuffer.Append(des);
				if (count < destCount)
				{
					destBuffer.Append(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4450));
				}
				else
				{
					destBuffer.Append(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4460));
				}
			}
			destBuffer.Append(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4466));
			string destsStr = destBuffer.ToString();

			message.MessageBody.addInt(BODY_T_INT, ACK_SIGNAL);
			message.MessageBody.addString(BODY_T_STRING, destsStr);
			// The reply topic is recorded before the request is sent, so
			// CSubscribeImageHandler.onMessage can find it.
			subscribeImageHandler.addRequestTopic(subParam.destinations, topic, subParam.listener);
			send(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageRequestor createRequest()
		{
			return new MessageRequestor(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void listenerAdded(string desc, IMessageListener listener)
		{
			processorIn.registerListener(desc, listener);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void listenerRemove(string desc, IMessageListener listener)
		{
			processorIn.removeListener(desc, listener);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string createTemporaryDestination(string str)
		{
			// Builds prefix + connectionId + separator + sessionId + separator + counter;
			// Interlocked.Increment keeps the counter unique across threads, so with connection 3
			// and session 5 the second call ends in 3, 5 and 2.
			return str + connectionId + QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4472) + sessionId + QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4472) + Interlocked.Increment(ref tempDestinationCounter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void unSubscribe(List<string> destinationList, IMessageListener listener)
		{
			// A null listener or empty list is logged and ignored; nothing is queued while
			// disconnected either.
			if (listener == null || destinationList.Count == 0)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_COMMON, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4478));
				return;
			}
			if (!isConnected)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4534));
				return;
			}

			SessionTask task = new SessionTask();
			task.taskType = TASK_UNSUBSCRIBE;
			task.subType = SUB_REMOVE;
			cSubParameter param = new cSubParameter();
			param.listener = listener;
			param.destinations = destinationList;
			task.data = param;
			taskQueue.Enqueue(task);
			taskEvent.Set();

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void subscribe(List<string> destinationList, IMessageListener listener)
		{
			if (listener == null || destinationList.Count < 1)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_COMMON, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4580));
				return;
			}
			if (!isConnected)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4632));
				return;
			}

			SessionTask task = new SessionTask();
			task.taskType = TASK_SUBSCRIBE;
			task.subType = SUB_BASIC;
			cSubParameter param = new cSubParameter();
			param.listener = listener;
			param.destinations = destinationList;
			task.data = param;
			taskQueue.Enqueue(task);
			taskEvent.Set();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int subscribe(List<string> destinationList, string svrID, string signalID, IMessageListener listener)
		{
			// Returns -1 only for invalid arguments; both the disconnected case and a queued task
			// return 0, so callers cannot tell them apart by the result.
			if (listener == null || destinationList.Count < 1 || svrID.Length < 1)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_COMMON, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4580));
				return -1;
			}
			if (!isConnected)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4674));
				return 0;
			}

			SessionTask task = new SessionTask();
			task.taskType = TASK_SUBSCRIBE;
			task.subType = SUB_SIGNAL;
			cSubParameter param = new cSubParameter();
			param.signalId = signalID;
			param.listener = listener;
			param.serverId = svrID;
			param.destinations = destinationList;
			task.data = param;

			taskQueue.Enqueue(task);
			taskEvent.Set();
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int send(IMessage msg)
		{
			if (msg == null)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4728));
				return 0;
			}
			if (!isConnected)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4764));
				return 0;
			}
			return messageProcessor.sendMessage(msg);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int sendRqeust(Message msg, MessageRequestor request)
		{
			if (msg == null)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4796));
				return -1;
			}
			if (!isConnected)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4830));
				return -1;
			}
			SessionTask task = new SessionTask();
			task.taskType = sendRequestType;
			task.data = msg;
			task.requestor = request;
			taskQueue.Enqueue(task);
			taskEvent.Set();

			return 0;
		}
		private class SessionTask
		{
			public short subType;
			public short taskType;
			/// <summary>
			/// Holds an IMessage, a Message or a cSubParameter depending on taskType; subType is
			/// read only for subscribe tasks and requestor only for request tasks.
			/// </summary>
			public Object data;
			public object requestor;
		}

		private class cSubParameter
		{
			public string signalId;
			public string serverId;
			public List<string> destinations;
			public IMessageListener listener;
		}
	}

	/// <summary>
	/// Matches replies to signal-subscription requests by their temporary reply topic and turns
	/// each reply into push messages for the inbound processor.
	/// </summary>
	public class CSubscribeImageHandler
	{
		public class CReqData
		{
			public List<string> m_desList;
			public IMessageListener m_msgListener;
		}

		private const int LOG_PAGE_API_USE = 2;
		private const int LOG_PAGE_PROCESSING = 290;
		private const int LOG_LEVEL_ERROR = 1;
		private const int BODY_T_INT = 5;
		private const int BODY_T_STRING = 3;
		private const int UPDATE_TYPE_PUSH = 2;

		private MessageProcessor processor;
		private MessageProcessorIn processorIn;
		private ClientSession session;
		/// <summary>
		/// Maps reply topic to CReqData; Hashtable.Add throws on a duplicate topic, which the
		/// counter in the generated topics rules out.
		/// </summary>
		private Hashtable pendingRequests;
		private Destination signalDestination;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CSubscribeImageHandler(MessageProcessor oProcessor, ClientSession session)
		{
			pendingRequests = new Hashtable();
			processor = oProcessor;
			processorIn = processor.getProcessorIn();
			// The handler registers itself with the inbound processor when it is built.
			processorIn.setSubImageHander(this);
			this.session = session;
			signalDestination = new Destination(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4868));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addRequestTopic(List<string> desList, string stopic, IMessageListener msgListener)
		{
			CReqData req = new CReqData();
			CLog.printDebug(LOG_PAGE_API_USE, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(4898) + stopic);
			req.m_desList = desList;
			req.m_msgListener = msgListener;
			pendingRequests.Add(stopic, req);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onMessage(Message msg, string stopic)
		{
			CReqData reqData = (CReqData)pendingRequests[stopic];
			if (reqData == null)
			{
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5004) + stopic);
				return;
			}

			// The entry is removed before parsing, so each topic is handled at most once even when
			// its content is rejected or fails to parse.
			pendingRequests.Remove(stopic);
			MessageBody body = msg.MessageBody;
			try
			{
				string data = Utils.getContent(body);
				if (!data.StartsWith(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5144)))
				{
					CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5150) + data);
					return;
				}
				Dictionary<string, object> dest2SvrData = MsgHelper.Deserialize<Dictionary<string, object>>(data);
				string ext = null;
				// The optional marker entry is taken out so that the remaining entries map
				// destination names to data.
				if(dest2SvrData.ContainsKey(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5224))){
					ext = (string) dest2SvrData[QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5224)];
					dest2SvrData.Remove(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5224));
				}
				bool diff = false;
				// When the marker is missing or has one particular value, each value is
				// re-serialized; otherwise each value must already be a string.
				if ( ext == null || ext.Equals(QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5234)))
				{
					diff = true;
				}

				foreach (KeyValuePair<string, object> kvp in dest2SvrData)
				{
					Message ms = new Message();
					ms.Destination = kvp.Key;
					ms.MessageBody.addInt(BODY_T_INT, 0);
					object value = kvp.Value;
					string tS;
					if (diff)
					{
						tS = MsgHelper.Serializer<object>(value);
					}
					else
					{
						tS = (string)value;
					}
					ms.MessageBody.addString(BODY_T_STRING, tS);


					// Each destination becomes its own push message, with an int field of 0 and
					// the data string, added to the inbound processor.
					ms.UpdateType = UPDATE_TYPE_PUSH;
					processorIn.addMessage(ms);
				}
			}
			catch (Exception e)
			{
				CLog.printInfo(e.StackTrace);
				CLog.printError(LOG_PAGE_PROCESSING, LOG_LEVEL_ERROR, QnftJHN7BIX2q9WyoE.RrwYCds4Rd(5240) + e);
			}
		}
	}
}
