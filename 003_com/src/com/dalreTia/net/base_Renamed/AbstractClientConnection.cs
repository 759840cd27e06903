/*
 * Holds the state that every client connection shares and runs the background connect and read
 * loop. The constructor wires a MessageProcessor, a ClientSession, a reader and a writer so that
 * they refer to one another, and subclasses supply connect, reConnect and stop. start runs run()
 * on one background thread, which reads while connected and otherwise reconnects with a wait after
 * each failed attempt, until stop or close clears m_bHasRun. sendEvent is the common path for
 * state changes: it drops a repeat of the last code, closes the reader and writer on DISCONNECTED,
 * passes DISCONNECTED and CLOSED to the session, and notifies listeners.
 */
using Ats.Foundation;
using com.dalreTia.client;
using System;
using System.Threading;
using System.Net.Sockets;
using com.dalreTia.messagemgr;
using System.Collections;
using com.dalreTia.event_c;
using com.dalreTia.utils;
using com.dalreTia.message;

namespace com.dalreTia.net.base_Renamed
{
    public abstract class AbstractClientConnection : IClientConnection
    {
        /// <summary>
        /// Supplies the host, port and proxy to the subclass connect, and is passed to the
        /// processor at login.
        /// </summary>
        protected internal ClientInfo m_oClientInfo = null;
        /// <summary>
        /// setRetryConnect stores the requested count plus one here.
        /// </summary>
        protected internal int m_nRetryTime = 3;    // retry connect times
        /// <summary>
        /// Milliseconds that sleepTime blocks between failed connect attempts.
        /// </summary>
        protected internal int m_lWaitTime = 5 * 1000;  // retry connect long times in millsecond.
        protected internal String m_strClientID = "";
        /// <summary>
        /// Holds the last code passed on by sendEvent, which drops any call whose code equals it.
        /// </summary>
        protected internal int m_nEventCode = -1;  // only once event happen
        /// <summary>
        /// Set true by the subclass connect after the handshake and cleared by DISCONNECTED and
        /// close. The run loop uses it to choose between reading and reconnecting.
        /// </summary>
        protected internal bool m_bConnected = false;
        protected internal String m_strMQServer = null;
        protected internal int m_nConnectionID = -1;
        /// <summary>
        /// These starting ids are handed to the ClientSession in the constructor, and the
        /// ConnectionID setter keeps the session in step later.
        /// </summary>
        protected internal int m_nSessionID = 1;
        protected internal String m_strServerVersion = null;
        protected internal String m_strLoginTime = null;
        protected internal MessageProcessor m_oMsgProcessor = null;
        protected internal ClientSession m_session = null;
        /// <summary>
        /// A synchronized list, which sendEvent copies before it notifies anyone.
        /// </summary>
        protected internal ArrayList m_vecEventListeners = null;

        /// <summary>
        /// Advanced only by the NextSessionId getter.
        /// </summary>
        private volatile int m_nextSessionId = 0;
        /// <summary>
        /// Kept until getServerPingResult calls it once and clears it.
        /// </summary>
        private IServerAliveListener m_listnServerAlive = null;

        protected internal CReadService m_oReader = null;
        protected internal CWriteService m_oWriter = null;

        /// <summary>
        /// start sets this flag and stop and close clear it. The run loop continues only while it
        /// is true.
        /// </summary>
        protected internal bool m_bHasRun = false;

        // on message callback
        private CSystemHandler m_commandHandler = null; // MessageProcessor

        /// <summary>
        /// Set by the subclass from the socket's local endpoint once a connection is up.
        /// </summary>
        protected String m_socketAddress = null;

        /// <summary>
        /// Compared with CONNECTION_RECONNECT_MODE_NONE in sendEvent, where a match makes a
        /// disconnect call stop.
        /// </summary>
        private int reconnectMode = 1;

        /// <summary>
        /// The thread running run(). close sets it to null, so the loop's identity check fails and
        /// that loop ends.
        /// </summary>
        private Thread m_thrListener;
        /* Override */
        public abstract void reConnect();
        /* Override */
        public abstract void connect();
        /* Override */
        public abstract void stop();

        /* Override */

        // set mqServerAddress
        public String MQServer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_strMQServer;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_strMQServer = value;
            }
        }

        public String SocketAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_socketAddress;
            }
        }

        ////////////////////////////
        /// <summary> Keepalive time of heart beat .
        /// </summary>
        /// Override
        public int PingInterval
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The value is forwarded to the message processor, which owns the ping timing, and
                // is not kept here.
                m_oMsgProcessor.PingInterval = value;
            }
        }

        ////////////////////////////
        /// <summary> Sets clientID Maximum length of 128
        /// 
        /// </summary>
        public String ClientID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_strClientID;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A null or too long value is logged and ignored, and the previous id stays. A
                // value whose length equals the limit is also rejected, because the test is >=.
                if (value == null)
                    CLog.printError(280, 0, "NULL");
                else if (value.Length >= Consts.MAX_CLIENT_ID_LEN)
                    CLog.printError(281, 0, "must < " + Consts.MAX_CLIENT_ID_LEN);
                else
                    m_strClientID = value;
            }
        }

        public int ReconnectMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The mode is kept here for sendEvent and also pushed to the session.
                this.reconnectMode = value;
                this.m_session.setReconnectMode(value);
            }
        }

        ////////////////////////////
        /// <summary> Watch
        /// 
        /// </summary>
        public int EventCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_nEventCode;
            }
        }

        ////////////////////////////
        /// <summary> Get flag , is connected or not .
        /// 
        /// </summary>
        public bool Connected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_bConnected;
            }
        }

        ////////////////////////////
        /// <summary> the connectionID is asigned by server or to help server resume session, value 
        /// can not be -1, from 0 to ?. use resume connectionID to compse the sessionID or sessionID asign by server.
        /// for MOMS server.
        /// </summary>
        public int ConnectionID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_nConnectionID;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The session was built with the starting id -1, so the new id is passed on to
                // keep the session in step.
                m_nConnectionID = value;
                m_session.setConnectID(value);
            }
        }

        public String LoginTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_strLoginTime;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_strLoginTime = value;
            }
        }

        public String ServerVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_strServerVersion;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_strServerVersion = value;
            }
        }

        protected internal int NextSessionId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Pre-increment, so the first read returns 1 and each later read returns the next
                // number.
                return ++m_nextSessionId;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AbstractClientConnection(ClientInfo info)
        {
            // The processor is created first because the session, reader and writer all take it.
            // It then receives the session, reader and writer back, so every part can reach the
            // others.
            m_oClientInfo = info;
            m_vecEventListeners = ArrayList.Synchronized(new System.Collections.ArrayList(10));
            m_oMsgProcessor = new MessageProcessor(this, m_oClientInfo);
            m_commandHandler = m_oMsgProcessor.getSystemHandler();
            m_session = new ClientSession(m_nConnectionID, m_nSessionID, m_oMsgProcessor);
            m_oMsgProcessor.setClientSession(m_session);
            m_oReader = new CReadService(m_oMsgProcessor, m_session);
            m_oWriter = new CWriteService(m_oMsgProcessor, this);
            m_oMsgProcessor.Reader = m_oReader;
            m_oMsgProcessor.Writer = m_oWriter;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setClientInfo(ClientInfo info)
        {
            m_oClientInfo = info;
        }

        ////////////////////////////
        /// <summary> Check  server alive
        /// IServerAliveListener.onServerAlive() reserved;
        /// </summary>
        /// <param name="oListener">:  server alive listener.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void checkServerAlive(IServerAliveListener oListener)
        {
            // A second call before the reply arrives replaces the earlier listener.
            m_listnServerAlive = oListener;

            if (m_oMsgProcessor != null)
            {
                ControlMessage ctrlMsg = new ControlMessage();
                ctrlMsg.MessageType = MessageType.PING;
                CLog.printDebug(CLog.DEBUG_INFO, "send ctrl message: type = ping ");
                // The ping goes out through the processor's normal send path, not directly to the
                // stream.
                m_oMsgProcessor.sendMessage(ctrlMsg);
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void getServerPingResult()
        {
            // Calls the stored listener once and then forgets it, so a later call without a new
            // checkServerAlive does nothing.
            if (m_listnServerAlive != null)
            {
                m_listnServerAlive.onServerAlive(); // without parameters
                m_listnServerAlive = null;
            }

        }

        ////////////////////////////
        /// <summary> add event Listener: on connecting, connected, disconnected,
        /// authorize,...
        /// </summary>
        /// <param name="listener">: IEventListener 
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void addEventListener(IEventListener listener)
        {
            // A listener that is already registered, judged by Equals, is not added a second time.
            if (!m_vecEventListeners.Contains(listener))
            {
                m_vecEventListeners.Add(listener);
            }

        }

        ////////////////////////////
        /// <summary> Remove a watching event.
        /// </summary>
        /// <param name="listener">: IEventListener
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removeEventListener(IEventListener listener)
        {
            // Removing a listener that is not registered has no effect.
            m_vecEventListeners.Remove(listener);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void addTrafficListener(ITrafficListener listener)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removeTrafficListener(ITrafficListener listener)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void addSenderListener(ISenderListener listener)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removeSenderListener(ISenderListener listener)
        {
        }

        ////////////////////////////
        /// <summary> Set retry connecting attempts before give up.
        /// </summary>
        /// <param name="retryTimes">: retry times
        /// </param>
        /// <param name="waitTime">: The interval in millisecond
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setRetryConnect(int retryTimes, long waitTime)
        {
            // A negative count or wait leaves both settings as they were.
            if (retryTimes < 0)
                return;

            if (waitTime < 0)
                return;

            // For example, retryTimes 2 is stored as 3, and waitTime 2000 becomes a 2000 ms pause
            // in sleepTime.
            m_nRetryTime = retryTimes + 1; // at least one times to run
            // In an unchecked context, the cast keeps only the low 32 bits of a value above
            // int.MaxValue.
            m_lWaitTime = (int)waitTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void sleepTime()
        {
            try
            {
                // This blocks the calling thread, which is the run loop, for the full wait before
                // RETRY is raised. Exceptions are ignored.
                Thread.Sleep(m_lWaitTime);
                sendEvent(Connection.RETRY);
            }
            catch (System.Exception)
            {

            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void sendEvent(int nCode)
        {
            // For example, a failed read raises DISCONNECTED and a later reConnect raises it
            // again. The second call returns here, so the reader and writer are closed once and
            // listeners hear it once.
            if (m_nEventCode == nCode)  // event already happend, do not send again
                return;

            // The code is recorded before any action. When mode NONE leads to stop and then
            // reConnect, their own DISCONNECTED call is dropped above instead of recursing.
            m_nEventCode = nCode;

            // connection event is not same with session event
            if (nCode == Connection.DISCONNECTED)
            {
                m_bConnected = false;
                m_oReader.close();
                m_oWriter.close();
                // When reconnecting is turned off, a disconnect also clears the run flag and
                // closes the socket through the subclass stop.
                if (reconnectMode == Connection.CONNECTION_RECONNECT_MODE_NONE)
                {
                    this.stop();
                }
            }

            if (nCode == Connection.DISCONNECTED || nCode == Connection.CLOSED)
            {
                // Only these two codes reach the session, and other events go only to listeners.
                this.m_session.onEvent(nCode);
            }

            // Listeners are called on a copy, so one can add or remove listeners during its
            // callback without breaking the loop.
            Object[] vec = m_vecEventListeners.ToArray();

            foreach (Object aVec in vec)
            {
                IEventListener listener = aVec as IEventListener;
                if (listener != null) listener.onEvent(nCode);
            }

        }

        /* Override */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IClientSession createSession()
        {
            CLog.printDebug(CLog.DEBUG_INFO, "IClientConnection.createSession ...");
            // Returns the one session built in the constructor, the same object on every call.
            return m_session;
        }

        /* Override */
        ////////////////////////////
        /// <summary> before connected to MQServer to use.
        /// 
        /// </summary>
        /// <param name="msgListener">: login message listener, for customerized login.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setLoginListener(IMessageListener msgListener)
        {
            m_oMsgProcessor.setLoginListener(msgListener);
        }


        ////////////////////////////
        /// <summary> connect the MQServer with tcp socket in background,
        /// retry connect with a special number of variable and retryWait
        /// time in millisecond.
        /// </summary>
        //----------------------------------------
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void  run()
        {
            // The first connect attempt is made before the loop, and its exception is discarded.
            // If it fails, the loop tries again at once and waits only after that second failure.
            try
            {
                connect();
            }
            catch (System.Exception)
            {
            }

            // The loop reads while connected and reconnects otherwise, waiting the retry interval
            // after a failed connect. A loop whose thread is no longer the listener (close, then
            // start made a new one) leaves, so only one loop reads and reconnects.
            while (m_bHasRun && m_thrListener == Thread.CurrentThread)
            {
                try
                {
                    if (m_bConnected)
                    {
                        // Each pass does one blocking read while connected. When a failure leads
                        // to DISCONNECTED, m_bConnected drops and the next pass reconnects.
                        m_oReader.recive();
                    }
                    else
                    {
                        connect();
                        if (!m_bConnected)
                        {
                            // The retry wait applies only after a connect that did not reach the
                            // connected state.
                            sleepTime();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Errors are logged and the loop continues at once, with no pause.
                    CLog.printError(CLog.NET_ABS_SRV_SOCK, CLog.ELEMENT_CLIENT, "Service handle: " + e);
                }
            }
        }

        //--------------------------------
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void start()
        {
            // A loop thread is created only when there is none, that is first and after close. The
            // run flag is set before the thread starts, so the loop that reads the login reply is
            // running once the first connect is done.
            this.m_bHasRun = true;
            if (m_thrListener == null)
            {
                m_thrListener = new Thread(new ThreadStart(run));
                // As a background thread, it does not keep the process alive.
                m_thrListener.IsBackground = true;
                m_thrListener.Start();
            }
        }

        ////////////////////////////
        /// <summary> close the connection and end the connector
        /// 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void close()
        {

            try
            {
                // The flag is cleared before the event, so the disconnect handling does not
                // trigger another connect from the loop.
                this.m_bHasRun = false;  // first
                m_bConnected = false;
                m_thrListener = null;

                // close itself does not call stop or reConnect. It changes the flags and raises
                // the event, and the socket is closed here only if sendEvent calls stop because
                // reconnecting is turned off.
                sendEvent(Connection.DISCONNECTED);

            }
            catch (System.Exception e)
            {
                CLog.printError(CLog.NET_ABS_SRV_SOCK, CLog.ELEMENT_CLIENT, "connection close error: " + e);
                // The event is tried once more after a failure. It does nothing if DISCONNECTED
                // was already recorded.
                sendEvent(Connection.DISCONNECTED);
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void login()
        {
            // LOGINING reaches listeners only, because sendEvent forwards just DISCONNECTED and
            // CLOSED to the session. The processor then sends the login with the current client
            // ID.
            sendEvent(Connection.LOGINING); // tell session to login
            m_oMsgProcessor.login(m_oClientInfo, m_strClientID);
        }
    }
}
