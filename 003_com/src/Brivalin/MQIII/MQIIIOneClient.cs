/*
 * Keeps one client connection for an application and routes incoming messages from it to
 * MessageHandler objects, either by exact destination or by wildcard pattern. Subscribe,
 * unsubscribe, resubscribe and message-delivery requests become InternalMsg items on a
 * synchronized queue, and one background thread (ThreadFunc, then MsgProcessing) handles them in
 * order. That thread is the one that reads and changes the consumer dictionaries and pending
 * lists. Start launches that thread and then connects. A successful login queues a resubscribe of
 * every pending destination, sent in batches of at most m_MaxResubCount. Every connection event is
 * passed on to the MQIIIManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using com.dalreTia.client;
using com.dalreTia.message;
using com.dalreTia.utils;
using com.dalreTia.event_c;

namespace Brivalin.MQIII
{
    /// <summary>
    /// Each connecton is a client session.
    /// </summary>
    public class MQIIIOneClient : IEventListener, IDisposable, IMessageListener
    {
        /// <summary>
        /// Created by the first Connection call and kept after ConnectionStop, so a later Start
        /// reuses it instead of building a new one.
        /// </summary>
        private IClientConnection m_connection = null;
        /// <summary>
        /// Copied to the connection's PingInterval only when the connection is first created.
        /// </summary>
        private int m_pingInterval = 30;
        private int m_retryConnect = 3;
        /// <summary>
        /// Passed together with m_retryConnect to setRetryConnect when the connection is created.
        /// </summary>
        private int m_retryInterval = 8000;
        private int m_sessionTimeout = 10;
        /// <summary>
        /// Set by a successful Connection; send, request and subscribe calls to the server are
        /// skipped while it is null.
        /// </summary>
        private IClientSession m_clientSession = null;
        /// <summary>
        /// Set true only by the login-success event; set false by the closed, lost and timeout
        /// events and by ConnectionStop. Send, request and subscribe calls need it to be true.
        /// </summary>
        private volatile bool m_connectionStatus = false;
        /// <summary>
        /// Largest number of destinations sent in one resubscribe call. The constructor replaces
        /// the default with the manager's value.
        /// </summary>
        private int m_MaxResubCount = 50;
        /// <summary>
        /// Applied to the connection only when Connection creates it, so it has to be set before
        /// the first Start.
        /// </summary>
        private IMessageListener m_loginListener = null;

        /// <summary>
        /// event logion
        /// </summary>
        public IMessageListener LoginListener
        {
            get { return m_loginListener; }
            set { m_loginListener = value; }
        }
        /// <summary>
        /// Scratch list reused by each message dispatch in MsgProcessing; it is cleared and
        /// refilled for every message.
        /// </summary>
        private List<MessageHandler> m_subscibeHandlers = new List<MessageHandler>();
        /// <summary>
        /// While false, queued items are still taken off the queue but dropped, and worker
        /// exceptions are not logged.
        /// </summary>
        private bool m_running = false;
        /// <summary>
        /// Maps an exact destination to the handlers that asked for it.
        /// </summary>
        private Dictionary<string, List<MessageHandler>> m_notifyConsumers;
        /// <summary>
        /// Maps a wildcard pattern to the handlers that asked for it.
        /// </summary>
        private Dictionary<string, List<MessageHandler>> m_regxConsumers;
        /// <summary>
        /// Cache that maps a concrete destination to the wildcard patterns it matches. It is filled
        /// on that destination's first message and extended when a new pattern is subscribed.
        /// </summary>
        private Dictionary<string, List<string>> m_wildcardMap;
        /// <summary>
        /// Maps a server id to the destinations subscribed through the signal path; these are sent
        /// again after each login.
        /// </summary>
        private Dictionary<string, List<string>> m_pendingSignalSubscribe;
        /// <summary>
        /// Destinations subscribed through the plain path; these are sent again after each login.
        /// </summary>
        private List<string> m_pendingNotifySubscribe;
        /// <summary>
        /// Destinations already sent to the server, or already marked as sent, in the current
        /// session. It is cleared on Connection and on login success so that every pending
        /// destination is sent again.
        /// </summary>
        private List<string> m_subedList;
        private Thread m_msgQueueThread = null;
        /// <summary>
        /// Signalled by EnqueueMsg. An AutoResetEvent stays set until one wait takes it, so an item
        /// queued between the Count check and WaitOne still wakes the worker.
        /// </summary>
        private AutoResetEvent m_resetEvent = new AutoResetEvent(false);
        private Queue m_msgQueue = null;

        private string m_AppName = null;
        /// <summary>
        /// app name
        /// </summary>
        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }

        private ClientInfo m_cinfo = null;
        /// <summary>
        /// client info
        /// </summary>
        public ClientInfo CInfo
        {
            get { return m_cinfo; }
            set { m_cinfo = value; }
        }
        private MQIIIManager m_manager = null;
        /// <summary>
        /// mqiii manager
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="appName"></param>
        /// <param name="cInfo"></param>
        public MQIIIOneClient(MQIIIManager manager,string appName,ClientInfo cInfo)
        {
            AppName = appName;
            CInfo = cInfo;
            m_manager = manager;
            // manager must be non-null here, because it supplies the resubscribe batch size.
            m_MaxResubCount = manager.getMaxResubCount();

            m_notifyConsumers = new Dictionary<string, List<MessageHandler>>();
            m_regxConsumers = new Dictionary<string, List<MessageHandler>>();
            m_wildcardMap = new Dictionary<string, List<string>>();
            m_pendingNotifySubscribe = new List<string>();

            m_pendingSignalSubscribe = new Dictionary<string, List<string>>();

            // Synchronized because the client library's callbacks and callers on other threads
            // enqueue, while the worker thread dequeues.
            m_msgQueue = Queue.Synchronized(new Queue());

            m_subedList = new List<string>();
        }
        #region Message handler
        /// <summary>
        /// Process the data from request queue.
        /// This method must running in thread.
        /// </summary>
        /// <param name="item"></param>
        private void MsgProcessing(InternalMsg item)
        {
            // Type codes: 0 delivers an incoming message, 1 subscribes, 2 unsubscribes, 3 resends
            // the pending subscriptions, and 4 subscribes through the signal path with a server id
            // and signal id.
            switch (item.Type)
            {
                case 0:
                    {
                        // Only the worker thread runs this, so reusing the shared list does not
                        // collide with another dispatch.
                        m_subscibeHandlers.Clear();
                        string destination = (string)item.Param2;
                        // A message with no destination is dropped: break leaves the switch before
                        // any handler runs.
                        if (destination == null)
                        {
                            break;
                        }

                        // Exact handlers go first. They need no duplicate check, because
                        // subscribing never adds a handler twice to one list.
                        if (m_notifyConsumers.ContainsKey(destination))
                        {
                                List<MessageHandler> handlers = m_notifyConsumers[destination];
                                foreach (MessageHandler hander in handlers)
                                {
                                    m_subscibeHandlers.Add(hander);
                                }
                        }
                        // The first message for a destination scans every pattern once and caches
                        // the matches. For example, patterns "a.*" and "b.>" with destination
                        // "a.x" store ["a.*"], assuming "a.*" matches "a.x". Later messages for
                        // "a.x" skip the scan.
                        List<string> wildcards = null;
                        if (m_wildcardMap.ContainsKey(destination))
                        {
                            wildcards = m_wildcardMap[destination];
                        }
                        else
                        {
                            wildcards = new List<string>();
                            foreach (string w in m_regxConsumers.Keys)
                            {
                                if (Utils.matchDestination(w, destination))
                                {
                                    wildcards.Add(w);
                                }
                            }
                            m_wildcardMap.Add(destination, wildcards);
                        }
                        // Cached patterns whose handlers were all unsubscribed may stay in the
                        // cache; the ContainsKey check skips them.
                        foreach (string w in wildcards)
                        {
                            if (m_regxConsumers.ContainsKey(w))
                            {
                                List<MessageHandler> regxhandler = m_regxConsumers[w];
                                foreach (MessageHandler hander in regxhandler)
                                {
                                    // A handler registered both for the exact destination and for
                                    // a matching pattern is called only once per message.
                                    if (!m_subscibeHandlers.Contains(hander))
                                    {
                                        m_subscibeHandlers.Add(hander);
                                    }
                                }
                            }
                        }
                        Message msg = (Message)item.Param1;
                        // Handlers run one after another on the worker thread, so a slow handler
                        // delays every later queued item.
                        foreach (MessageHandler hander in m_subscibeHandlers)
                        {
                            hander.onMessage(destination, msg);
                        }
                    }
                    break;
                // Type 1: Param1 is the topic array and Param2 the handler.
                case 1:
                    {
                        string[] topics = (string[])item.Param1;
                        MessageHandler hander = (MessageHandler)item.Param2;
                        SubscribeDestinations(topics, hander);
                    }
                    break;
                // Type 4: the topics and handler as in type 1, plus the server id in Param3 and
                // the signal id in Param4.
                case 4:
                    {
                        string[] topics = (string[])item.Param1;
                        MessageHandler hander = (MessageHandler)item.Param2;
                        string svrID = (string)item.Param3;
                        string signalID = (string)item.Param4;

                        SubscribeNotifyWithSignal(topics, hander, svrID, signalID);
                    }
                    break;
                // Type 2: removes the handler, and unsubscribes at the server only the
                // destinations that have no handlers left.
                case 2:
                    {
                        string[] topics = (string[])item.Param1;
                        MessageHandler hander = (MessageHandler)item.Param2;
                        UnSubscribeDestinations(topics, hander);
                    }
                    break;
                // Type 3: queued on login success and again by each batch that reaches the size
                // limit.
                case 3:
                    {
                        Subscribe();
                    }
                    break;
            }
        }
        /// <summary>
        /// Thread function
        /// </summary>
        private void ThreadFunc()
        {
            while (true)
            {
                InternalMsg item = null;

                try
                {
                    // Either take one item or block until EnqueueMsg signals. After a wake-up item is
                    // still null, so nothing is processed and the loop checks the queue again.
                    // Each Set wakes one wait, and pending items are drained one per pass.
                    if (m_msgQueue.Count > 0)
                    {
                        
                        item = (InternalMsg)m_msgQueue.Dequeue();
                    }
                    else
                    {
                        m_resetEvent.WaitOne();
                    }
                    // Items taken while stopped are lost, not kept for later.
                    if (m_running && item!=null)
                    {
                        MsgProcessing(item);
                    }
                }
                catch (Exception ex)
                {
                    // The loop has no exit, so an exception only skips the current item, and the
                    // thread keeps running after Stop.
                    if (m_running)
                    {
                        CLog.printError(261, 1, "ThreadFunc() Failed:" + ex.ToString());
                    }
                }
                item = null;
            }
        }
        #endregion
        #region Manager
        /// <summary>
        /// Only links the handler back to this client; it does not subscribe the handler to any
        /// destination.
        /// </summary>
        public void addMessageHandler(MessageHandler msgHandler)
        {
            msgHandler._mqClient = this;
        }
        /// <summary>
        /// The worker thread is created only once; calling Start again only reconnects.
        /// </summary>
        public void Start()
        {
            // Set before the worker starts, so subscriptions queued before Start or during the
            // connection are processed, not dropped by ThreadFunc.
            m_running = true;
            if (m_msgQueueThread == null)
            {
                m_msgQueueThread = new Thread(new ThreadStart(ThreadFunc));
                m_msgQueueThread.IsBackground = true;
                m_msgQueueThread.Start();
                
            }
            Connection();
        }
        /// <summary>
        /// Stops the connection but not the worker thread, which keeps taking items and dropping
        /// them.
        /// </summary>
        public void Stop()
        {
            m_running = false;
            CLog.printInfo("MQIIIOneClient:" + AppName + "Stopping");
            ConnectionStop();
        }
        #endregion
        #region Messaging
        /// <summary>
        /// Runs on the caller's thread. It only starts the connection and session; subscriptions go
        /// out later, when the login-success event queues type 3.
        /// </summary>
        private void Connection()
        {
            // Clearing this makes the next resubscribe send every pending destination again.
            m_subedList.Clear();
            try
            {
                if (m_connection == null)
                {
                    // First connection: listeners, ping interval, retry settings and the server
                    // name are set up once here.
                    m_connection = ClientConnectionFactory.createConnection(CInfo);
                    m_connection.addEventListener(this);

                    if (LoginListener != null)
                    {
                        m_connection.setLoginListener(LoginListener);
                    }
                    m_connection.PingInterval = m_pingInterval;
                    m_connection.setRetryConnect(m_retryConnect, m_retryInterval);
                    m_connection.MQServer = this.AppName;
                }
                else
                {
                    // Reconnect through the existing connection: only the client info is refreshed
                    // and this object is registered as an event listener again.
                    m_connection.setClientInfo(CInfo);
                    m_connection.addEventListener(this);
                }
                m_connection.ReconnectMode = 2;
                m_connection.start();
                // If start or createSession throws, the catch below logs it and m_clientSession
                // keeps its earlier value, which is null on a first failure.
                this.m_clientSession = m_connection.createSession();
            }
            catch (Exception e)
            {
                MQIIIManager.ERROR("MQIIIOneClient:" + AppName + " createSession Failed", e);
            }
        }
        /// <summary>
        /// Any exception from stop is swallowed, so the status flag is always cleared afterwards.
        /// </summary>
        private void ConnectionStop()
        {
            if (m_connection != null)
            {
                try
                {
                    m_connection.stop();
                }
                catch (Exception) { }
            }
            m_connectionStatus = false;
        }
        /// <summary>
        /// REQUEST ENABLED
        /// </summary>
        /// <returns></returns>
        public bool RequestEnabled()
        {
            if (this.m_connectionStatus && m_clientSession != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// request message
        /// </summary>
        /// <param name="reqMsg"></param>
        /// <returns></returns>
        public Message RequestMessage(Message reqMsg)
        {
            // Uses a fixed wait of 15 * 1000 = 15000, passed on unchanged to mr.request.
            return RequestMessage(reqMsg, 15 * 1000);
        }
        /// <summary>
        /// request message
        /// </summary>
        /// <param name="reqMsg"></param>
        /// <param name="waitTime"></param>
        /// <returns></returns>
        public Message RequestMessage(Message reqMsg, long waitTime)
        {
            // Returns null when not logged in or when the request throws; the exception is logged,
            // not rethrown.
            if (this.m_connectionStatus && m_clientSession != null)
            {
                MessageRequestor mr = m_clientSession.createRequest();
                try
                {
                    Message rspMsg = mr.request(reqMsg, waitTime);
                    mr = null;
                    return rspMsg;
                }
                catch (Exception e)
                {
                    MQIIIManager.ERROR("MQIIIOneClient:" + AppName + " RequestMessage Failed", e);
                }
                finally
                {
                    mr = null;
                }
            }
            return null;
        }
        /// <summary>
        /// send message
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SendMessage(Message msg)
        {
            // Returns true only when send returned without throwing. Nothing is queued while
            // disconnected.
            if (this.m_connectionStatus && m_clientSession != null)
            {
                try
                {
                    m_clientSession.send(msg);
                    return true;
                }
                catch (Exception e)
                {
                    MQIIIManager.ERROR("MQIIIOneClient:" + AppName + " SendMessage Failed", e);
                }
            }
            return false;
        }
        #endregion
        #region Event process
        /// <summary>
        /// events
        /// </summary>
        /// <param name="nEvent"></param>
        public override void onEvent(int nEvent)
        {
            // An event code not handled by the switch is still forwarded, as UNKNOWN.
            MQIIIEventStatus eventStatus = MQIIIEventStatus.UNKNOWN;
            switch (nEvent)
            {
                case IEventListener.CONNECTION_CONNECTING:
                    eventStatus = MQIIIEventStatus.CONNECTION_CONNECTING;
                    break;
                case IEventListener.CONNECTION_CONNECTED:
                    eventStatus = MQIIIEventStatus.CONNECTION_CONNECTED;
                    break;
                case IEventListener.CONNECTION_CLOSED:
                    eventStatus = MQIIIEventStatus.CONNECTION_CLOSED;
                    this.m_connectionStatus = false;
                    break;
                case IEventListener.CONNECTION_RECONNECT:
                    eventStatus = MQIIIEventStatus.CONNECTION_RECONNECT;
                    break;
                case IEventListener.CONNECTION_LOGINING:
                    {
                        eventStatus = MQIIIEventStatus.CONNECTION_LOGINING;
                    }
                    break;
                case IEventListener.CONNECTION_LOGIN_SUCCESS:
                    {
                        eventStatus = MQIIIEventStatus.CONNECTION_LOGIN_SUCCESS;
                        // The status is set before type 3 is queued, so session calls on the
                        // worker see the connection as ready.
                        this.m_connectionStatus = true;
                        // Clearing the sent list lets the queued type 3 resend all pending
                        // destinations on the new session.
                        m_subedList.Clear();
                        InternalMsg msg = new InternalMsg();
                        msg.Type = 3;
                        this.EnqueueMsg(msg);
                    }
                    break;
                case IEventListener.CONNECTION_IO_EXCEPTION:
                    eventStatus = MQIIIEventStatus.CONNECTION_IO_EXCEPTION;
                    break;
                case IEventListener.CONNECTION_LOST:
                    eventStatus = MQIIIEventStatus.CONNECTION_LOST;
                    this.m_connectionStatus = false;
                    break;
                case IEventListener.CONNECTION_TIMEOUT:
                    eventStatus = MQIIIEventStatus.CONNECTION_TIMEOUT;
                    this.m_connectionStatus = false;
                    break;
            }
            // Every event, known or not, reaches the manager together with this client's AppName.
            m_manager.DispatchingMQConnectionEvent(this.AppName, eventStatus);
        }
        #endregion
        #region Listener

        /// <summary>
        /// send a subscribe command with requestid and client id to MPS
        /// MPS should response this command and send replies.
        /// </summary>
        public void subscribe(string[] topicList, MessageHandler msgHandler, string svrID, string signalID)
        {
            // Only queues the request. The signal-path subscribe runs later on the worker thread,
            // in order with the other queued items.
            InternalMsg msg = new InternalMsg();
            msg.Type = 4;
            msg.Param1 = topicList;
            msg.Param2 = msgHandler;
            msg.Param3 = svrID;
            msg.Param4 = signalID;
            EnqueueMsg(msg);
        }
        /// <summary>
        /// subscrbe/unSubscrbe a MTopc or JMS topic.
        /// </summary>
        /// <param name="topicList">subscribed destinations if subscrbion wildcard(*),may be subscribed many destinatins</param>
        /// <param name="msgHandler">Exdecuted by OnMessage in MessageHandler,when matched 
        /// MQMessage reached.</param>
        /// <param name="bsub">true for subscribe, false for unSubscribe</param>
        public void Subscribe(string[] topicList, MessageHandler msgHandler, bool bsub)
        {
            // Only queues the request, as type 1 for subscribe or type 2 for unsubscribe, so
            // handler tables change only on the worker thread.
            InternalMsg msg = new InternalMsg();
            //subscribe destination
            if (bsub)
            {
                msg.Type = 1;
            }
            else
            {
                msg.Type = 2;
            }

            
            msg.Param1 = topicList;
            msg.Param2 = msgHandler;
            EnqueueMsg(msg);
        }
        #endregion
        #region Subscribe
        /// <summary>
        /// Resends the signal-path destinations one server id at a time. Each server sends at most
        /// m_MaxResubCount destinations per pass, and those are added to m_subedList so that the
        /// next pass skips them.
        /// </summary>
        private void DoPendingSignalSubscribe()
        {
            foreach (KeyValuePair<string, List<string>> kv in m_pendingSignalSubscribe)
            {
                StringBuilder sb = new StringBuilder();
                string svrId = kv.Key;

                List<string> pendingNoreplyTopics = new List<string>();
                List<string> snoreplyTopics = kv.Value;

                int currentCount = 0;

                foreach (string s in snoreplyTopics)
                {
                    if (!m_subedList.Contains(s))
                    {
                        pendingNoreplyTopics.Add(s);
                        sb.Append(s);
                        sb.Append(",");
                        m_subedList.Add(s);
                        currentCount++;
                        // On reaching the limit a further type 3 is queued, and the loop moves on
                        // to the next server. The rest of this server's destinations go out in
                        // that later pass.
                        if (currentCount >= m_MaxResubCount)
                        {
                            InternalMsg msg = new InternalMsg();
                            msg.Type = 3;
                            this.EnqueueMsg(msg);
                            break;
                        }
                    }
                }

                if (pendingNoreplyTopics.Count > 0)
                {
                    // The resubscribe passes CInfo.SID where the first signal-path subscribe
                    // passed its signalID.
                    m_clientSession.subscribe(pendingNoreplyTopics, svrId, this.CInfo.SID, this);
                    MQIIIManager.INFO("MQIIIOneClient:" + svrId + " DoPending subscribe destination " + sb.ToString());
                }
            }
        }
        /// <summary>
        /// Resends the plain-path destinations not yet in m_subedList, in batches. For example,
        /// with 120 pending and a limit of 50, three passes send 50, 50 and 20. With exactly 50
        /// pending, one more pass is still queued and finds nothing left to send.
        /// </summary>
        private void DoPendingNotifySubscribe()
        {
            StringBuilder sb = new StringBuilder();
            List<string> pendingTopics = new List<string>();
            int currentCount = 0;
            foreach (string s in m_pendingNotifySubscribe)
            {
                if (!m_subedList.Contains(s))
                {
                    pendingTopics.Add(s);
                    sb.Append(s);
                    sb.Append(",");
                    m_subedList.Add(s);
                    currentCount++;
                    if (currentCount >= m_MaxResubCount)
                    {
                        InternalMsg msg = new InternalMsg();
                        msg.Type = 3;
                        this.EnqueueMsg(msg);
                        break;
                    }
                }
                
            }
            if (pendingTopics.Count > 0)
            {
                m_clientSession.subscribe(pendingTopics, this);
                MQIIIManager.INFO("MQIIIOneClient:" + AppName + " DoPending subscribe destination " + sb.ToString());
            }
        }
        /// <summary>
        /// One type 3 pass runs both paths, and each path may queue its own follow-up pass.
        /// </summary>
        private void Subscribe()
        {
            DoPendingNotifySubscribe();
            DoPendingSignalSubscribe();
        }

        /// <summary>
        /// Creates the list for a server id on first use. It does not check for duplicates; callers
        /// add a destination only when it is not yet in m_subedList.
        /// </summary>
        private void CacheSignalSubscribeUnit(string svrID, string destination)
        {
            List<string> destinations = null;
            if (m_pendingSignalSubscribe.ContainsKey(svrID))
            {
                destinations = m_pendingSignalSubscribe[svrID];
            }
            else
            {
                destinations = new List<string>();
                m_pendingSignalSubscribe.Add(svrID, destinations);
            }
            destinations.Add(destination);
        }
       
        /// <summary>
        /// Same flow as SubscribeDestinations, except that new destinations are stored per server
        /// id in m_pendingSignalSubscribe and sent with svrID and signalID.
        /// </summary>
        private void SubscribeNotifyWithSignal(string[] topics, MessageHandler msgHandler, string svrID, string signalID)
        {
            List<string> tempList = new List<string>();
            StringBuilder sb = new StringBuilder();
            foreach (string destination in topics)
            {
                List<MessageHandler> handlers = null;
                // Any "*" or ">" makes the topic a wildcard pattern, matched against destinations with
                // Utils.matchDestination.
                if (Utils.isWildcard(destination))
                {
                    if (this.m_regxConsumers.ContainsKey(destination))
                    {
                        handlers = m_regxConsumers[destination];
                    }
                    else
                    {
                        handlers = new List<MessageHandler>();
                        m_regxConsumers.Add(destination, handlers);
                        // A new pattern is added to every cached destination it matches, so later
                        // dispatches from the cache include it.
                        foreach (String dest in this.m_wildcardMap.Keys)
                        {
                            if (Utils.matchDestination(destination, dest))
                            {
                                this.m_wildcardMap[dest].Add(destination);
                            }
                        }
                        // A destination is sent to the server only the first time it gets a
                        // handler table; adding more handlers to it only changes local tables.
                        if (!m_subedList.Contains(destination))
                        {
                            tempList.Add(destination);
                            sb.Append(destination);
                            sb.Append(",");
                            m_subedList.Add(destination);
                            this.CacheSignalSubscribeUnit(svrID, destination);
                        }
                        
                    }
                }
                else
                {
                    if (this.m_notifyConsumers.ContainsKey(destination))
                    {
                        handlers = m_notifyConsumers[destination];
                    }
                    else
                    {
                        handlers = new List<MessageHandler>();
                        m_notifyConsumers.Add(destination, handlers);
                        if (!m_subedList.Contains(destination))
                        {

                            tempList.Add(destination);
                            sb.Append(destination);
                            sb.Append(",");
                            m_subedList.Add(destination);
                            this.CacheSignalSubscribeUnit(svrID, destination);
                        }
                    }
                }
                // The same handler subscribed twice to one destination is stored once.
                if (!handlers.Contains(msgHandler))
                {
                    handlers.Add(msgHandler);
                }
            }
            // While disconnected nothing is sent, but the destination stays pending and goes out
            // with the type 3 pass after login.
            if (tempList.Count > 0)
            {
                if (this.m_connectionStatus && m_clientSession != null)
                {
                    MQIIIManager.INFO("MQIIIOneClient:" + svrID + " subscribe notify dest " + sb.ToString());
                    m_clientSession.subscribe(tempList, svrID, signalID, this);
                }
            }
        }
        /// <summary>
        /// Records new destinations in the handler tables, the sent list and the plain pending
        /// list, then sends them in one subscribe call if connected.
        /// </summary>
        private void SubscribeDestinations(string[] topics, MessageHandler msgHandler)
        {
            List<string> tempList = new List<string>();
            StringBuilder sb = new StringBuilder();

            foreach (string destination in topics)
            {
                List<MessageHandler> handlers = null;
                if (Utils.isWildcard(destination))
                {
                    if (m_regxConsumers.ContainsKey(destination))
                    {
                        handlers = m_regxConsumers[destination];
                    }
                    else
                    {
                        handlers = new List<MessageHandler>();
                        m_regxConsumers.Add(destination, handlers);
                        foreach (String dest in m_wildcardMap.Keys)
                        {
                            if (Utils.matchDestination(destination, dest))
                            {
                                m_wildcardMap[dest].Add(destination);
                            }
                        }
                        if (!m_subedList.Contains(destination))
                        {
                            tempList.Add(destination);
                            sb.Append(destination);
                            sb.Append(",");
                            m_subedList.Add(destination);
                            // Kept as pending even when sent now, so it is subscribed again after
                            // every later login.
                            m_pendingNotifySubscribe.Add(destination);
                        }
                    }
                }
                else
                {
                    if (m_notifyConsumers.ContainsKey(destination))
                    {
                        handlers = m_notifyConsumers[destination];
                    }
                    else
                    {
                        handlers = new List<MessageHandler>();
                        m_notifyConsumers.Add(destination, handlers);
                        if (!m_subedList.Contains(destination))
                        {
                            tempList.Add(destination);
                            sb.Append(destination);
                            sb.Append(",");
                            m_subedList.Add(destination);
                            m_pendingNotifySubscribe.Add(destination);
                        }
                    }
                }
                // Exact and pattern subscriptions both end here; the handler is added once per
                // destination.
                if (!handlers.Contains(msgHandler))
                {
                    handlers.Add(msgHandler);
                }
            }
            if (tempList.Count > 0)
            {
                // m_subedList has already been updated even if this call is skipped; the clear on
                // login success undoes that so the destination is still sent.
                if (this.m_connectionStatus && m_clientSession != null)
                {
                    MQIIIManager.INFO("MQIIIOneClient:" + AppName + " subscribe destinaton " + sb.ToString());
                    m_clientSession.subscribe(tempList, this);
                }
            }
        }
        /// <summary>
        /// Removes a destination from the plain pending list if it is there, otherwise from every
        /// server's signal list, and always from the sent list, so a later subscribe sends it
        /// again.
        /// </summary>
        private void UnCahceSubscribeDestination(string destination)
        {
            if (this.m_pendingNotifySubscribe.Contains(destination))
            {
                m_pendingNotifySubscribe.Remove(destination);
            }
            else
            {
                // A destination may appear under several server ids; it is removed from each list
                // that holds it.
                Dictionary<string, List<string>>.ValueCollection vc = m_pendingSignalSubscribe.Values;
                foreach (List<string> v in vc)
                {
                    if (v.Contains(destination))
                    {
                        v.Remove(destination);
                    }
                }
            }
            // With the destination gone from m_subedList, a new subscribe for it reaches the
            // server again.
            if (m_subedList.Contains(destination))
            {
                m_subedList.Remove(destination);
            }
        }
        /// <summary>
        /// Removes one handler per destination. Destinations or patterns with no table are ignored.
        /// </summary>
        private void UnSubscribeDestinations(string[] topics, MessageHandler msgHandler)
        {
            List<string> tempList = new List<string>();
            StringBuilder sb = new StringBuilder();
            foreach (string destination in topics)
            {
                List<MessageHandler> handlers = null;
                if (Utils.isWildcard(destination))
                {
                    if (m_regxConsumers.ContainsKey(destination))
                    {
                        handlers = m_regxConsumers[destination];
                        handlers.Remove(msgHandler);
                        // Only when the last handler is gone are the table and the pending entry
                        // removed and the server unsubscribed.
                        if (handlers.Count == 0)
                        {
                            tempList.Add(destination);
                            m_regxConsumers.Remove(destination);
                            this.UnCahceSubscribeDestination(destination);
                            sb.Append(destination);
                            sb.Append(",");
                        }
                    }
                }
                else
                {
                    if (m_notifyConsumers.ContainsKey(destination))
                    {
                        handlers = m_notifyConsumers[destination];
                        handlers.Remove(msgHandler);
                        if (handlers.Count == 0)
                        {
                            tempList.Add(destination);
                            m_notifyConsumers.Remove(destination);
                            this.UnCahceSubscribeDestination(destination);
                            sb.Append(destination);
                            sb.Append(",");
                        }
                    }
                }
            }
            if (tempList.Count > 0)
            {
                // While disconnected the server is not told, but the pending entry is already
                // gone, so the next login does not resubscribe it.
                if (this.m_connectionStatus && m_clientSession != null)
                {
                    MQIIIManager.INFO("MQIIIOneClient:" + AppName + " unsubscribe destinaton " + sb.ToString());
                    m_clientSession.unSubscribe(tempList, this);
                }
            }
        }

        #endregion
        #region IMessageListener
        /// <summary>
        /// Does not call handlers directly: the message and its destination are queued as type 0,
        /// so delivery runs on the worker thread in arrival order.
        /// </summary>
        void IMessageListener.onMessage(Message msg)
        {
            InternalMsg item = new InternalMsg();
            item.Type = 0;
            item.Param1 = msg;
            item.Param2 = msg.Destination;
            EnqueueMsg(item);
        }
        #endregion
        #region Internal Message
        /// <summary>
        /// Untyped work item for the worker thread; which Param fields are filled, and with what
        /// types, depends on Type, as decoded in MsgProcessing.
        /// </summary>
        private class InternalMsg
        {
            public byte Type;
            public object Param1;
            public object Param2;
            public object Param3;
            public object Param4;
            public InternalMsg()
            {
                Param1 = null;
                Param2 = null;
                Param3 = null;
                Param4 = null;
            }
        }

        private void EnqueueMsg(InternalMsg msg)
        {
            m_msgQueue.Enqueue(msg);
            // Set comes after Enqueue, so the wake-up always finds the item already in the queue.
            m_resetEvent.Set();
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// Only clears the running flag; the connection and the worker thread are left as they are.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.m_running = false;
        }
        #endregion
    }
}
