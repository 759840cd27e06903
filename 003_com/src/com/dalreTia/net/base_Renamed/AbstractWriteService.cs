/*
 * Queues outgoing messages and sends them from its own background thread, while a second thread
 * counts seconds without activity to time out a login and to send keepalive pings. Both threads
 * start in the constructor and loop without end, and clearing m_work only pauses the ping checks.
 * addMessage enqueues a message and signals the send thread, which turns each message, or each
 * part of a group message, into bytes for the subclass output. A write failure while m_work is set
 * raises DISCONNECTED once. resetPing zeroes the counter on activity, loginAck switches pinging,
 * and setLoingDely arms the login timeout.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using Ats.Foundation;
using com.dalreTia.messagemgr;
using com.dalreTia.convert;
using com.dalreTia.client;
using com.dalreTia.event_c;
using com.dalreTia.message;
using com.dalreTia.utils;

namespace com.dalreTia.net.base_Renamed
{
    public abstract class AbstractWriteService
    {
        /// <summary>
        /// A synchronized queue, because addMessage runs on other threads while the send thread
        /// dequeues.
        /// </summary>
        private System.Collections.Queue m_oSendQueue = null;
        private System.Threading.Timer m_keepalive = null;
        private MessageProcessor m_oMsgProcessor = null;
        private AbstractClientConnection m_conn = null;
        /// <summary>
        /// Idle seconds allowed before pings start, and the ping thread times out at this value
        /// plus 10.
        /// </summary>
        private int m_interval = 30;
        /// <summary>
        /// Seconds without activity. It rises by one per active pass of the ping thread and returns
        /// to zero on resetPing, close and a ping timeout.
        /// </summary>
        private int m_nPingCount = 0;
        private ITrafficListener m_traffListener = null;

        //-------------------------------------
        // swetch write thread; do not read while in send;
        private Thread m_streamThr = null;
        private Thread m_connThr = null;
        private BufferByte m_oByteBuffer = null;
        private BufferByte m_oByteBufferGroup = null;
		/// <summary>
		/// Auto-reset, so each Set wakes the send thread once when it is waiting on an empty queue.
		/// </summary>
		private System.Threading.AutoResetEvent mWaitEvent = new System.Threading.AutoResetEvent(false);



        private bool m_bReloginClient = false;
        private int m_nReloginDely = 0;
        /// <summary>
        /// Gates both the ping checks and the single DISCONNECTED report on a write failure. In
        /// this class, only setLoingDely sets it true.
        /// </summary>
        public bool m_work = false;
        private bool m_bPing = false; // heart beat control

        /* Override */
        public abstract void output(byte[] btOutput);

        public int PingInterval
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_interval = value;
            }
        }


        /* Override */
        public ITrafficListener TrafficListener
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_traffListener = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AbstractWriteService(MessageProcessor msgProcessor, AbstractClientConnection aConnection)
        {
            m_conn = aConnection;
            m_oSendQueue = System.Collections.Queue.Synchronized(new System.Collections.Queue());

            m_oMsgProcessor = msgProcessor;
            m_oByteBuffer = new BufferByte();
            m_oByteBufferGroup = new BufferByte();

            // Both threads start before any stream exists, and the ping checks stay idle until
            // m_work is set.
            m_streamThr = new Thread(new ThreadStart(m_doSendMsgThread));
            m_streamThr.IsBackground = true;
            m_streamThr.Start();

            m_connThr = new Thread(new ThreadStart(m_doPingThread));
            m_connThr.IsBackground = true;
            m_connThr.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void addMessage(com.dalreTia.message.IMessage msg)
        {
            try
            {
                m_oSendQueue.Enqueue(msg);
                // Wakes the send thread. Several signals can merge into one, but the send loop
                // checks the queue count again on each pass.
                mWaitEvent.Set();
            }
            catch (System.Exception)
            {
                // A failure to enqueue is reported as a disconnect.
                m_oMsgProcessor.sendEvent(Connection.DISCONNECTED);
            }
        }

        ////////////////////////////
        /// <summary> The pong process </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void resetPing()
        {
            m_nPingCount = 0;   // message activity 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setLoingDely(int loginDely)
        {
            // Arms the login timeout and sets m_work, so the ping thread begins counting from its
            // next pass.
            m_bReloginClient = true;
            m_nReloginDely = loginDely;
            this.m_work = true; //for login; 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void loginAck(bool bPing)
        {
            // The login has been answered, so the login timeout is dropped and keepalive pinging
            // follows the flag from the server reply.
            m_bReloginClient = false;
            m_bPing = bPing;
        }

        ////////////////////////////
        /// <summary> The ping keep alive process
        /// --------------------------------------------
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void m_doPingThread()
        {
            // peer ping count; ping waitting time
            int pingNTime = m_interval + 10;
            while (true)
            {
                try
                {
                    // Each pass sleeps about one second, so the counter approximates idle seconds.
                    Thread.Sleep(1000); // interval for checking ping result
                }
                catch (System.Exception)
                {
                }

                // While paused, the loop skips the increment below, so the counter is frozen.
                if (this.m_work == false)
                    continue;

                try
                {
                    // relogin process
                    if (this.m_bReloginClient == true)
                    {
                        // For example, with a delay of 10 and no resetPing, reConnect runs on the
                        // pass where the counter first exceeds 10.
                        if (m_nPingCount > m_nReloginDely)
                        {
                            CLog.printInfo("1 reLogin() times out, reconnect again...");
                            this.m_conn.reConnect();
                            // Pauses the ping checks until setLoingDely arms them again.
                            m_work = false;
                            this.m_bReloginClient = false;
                        }
                    }


                    if (this.m_bPing == true)
                    {
                        pingNTime = m_interval + 10;
                        // With an interval of 30, pings are queued on each pass while the counter
                        // is 31 to 40. At 41 the connection is reset, the counter returns to 0 and
                        // checks pause. Because the counter was just zeroed, no ping is sent on
                        // that pass.
                        if (m_nPingCount > pingNTime)
                        {
                            CLog.printInfo("2 Ping() Time out, reconnect again...");
                            this.m_conn.reConnect();
                            m_work = false;
                            this.m_nPingCount = 0;
                        }
                        if (m_nPingCount > m_interval)
                        {
                            // time out, send ping
                            ControlMessage ctrlMsg = new ControlMessage();
                            ctrlMsg.MessageType = MessageType.PING;
                            CLog.printInfo("3  reset Ping timeout, ping again");
                            addMessage(ctrlMsg); // send ping request for keepalive
                        }
                    }

                }
                catch (System.Exception)
                {
                }

                // This also runs after a timeout reset, so the counter is left at 1 while paused.
                m_nPingCount++;
            } // while (true) 
        }

        ////////////////////////////
        /// <summary> call the subclass output(btOutput) to send out </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void m_oneBytesSend(IMessage aMsg)
        {
            // The shared byte buffers are used only from the send thread, which is the only caller
            // of this method and of the group split.
            byte[] oMsgByte = MessageConverter.msg2Byte(m_oByteBuffer, m_oByteBufferGroup, aMsg);

            // An oversized message is logged and dropped without an exception, so it causes no
            // disconnect.
            if (oMsgByte.Length > Message.MAX_SEND_LENGTH) // must <= MAX_SEND_LENGTH)
            {
                CLog.printError(CLog.NET_WRITE_ERROR, 2, "Illegal sent bytes > " + Message.MAX_SEND_LENGTH);
            }
            else
            {
                output(oMsgByte);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void m_doSendMsgThread()
        {
            while (true)
            {
				com.dalreTia.message.IMessage aMsg = null;

                if (m_oSendQueue.Count == 0)
                {
					// After waking, aMsg is still null, so the loop goes round and dequeues on its
					// next pass.
					mWaitEvent.WaitOne();
                }
                else
                {
					aMsg = (IMessage)m_oSendQueue.Dequeue();
                }
                if (aMsg != null)
                {

                    try
                    {
						// group message feature
						com.dalreTia.message.Message[] gMsgArr = MessageConverter.getGroupMessage(m_oByteBufferGroup, aMsg);
						// A null result means the message is not a group, so it is sent whole.
						if (gMsgArr == null) {
                            m_oneBytesSend(aMsg); // send one message 
                        } else {
                            foreach (IMessage o in gMsgArr)
                            {
                                m_oneBytesSend(o);
                            }
							gMsgArr = null;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Clearing m_work here means a run of failing writes reports DISCONNECTED
                        // only once, until setLoingDely sets m_work again.
                        if (m_work)
                        {
                            CLog.printError(CLog.NET_WRITE_ERROR, 2, "write: " + ex);
                            m_work = false;
                            m_oMsgProcessor.sendEvent(Connection.DISCONNECTED);
                        }
                    }
                }
            }
        }

        ////////////////////////////
        /// <summary> close </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void close()
        {
            // Pauses the ping checks and clears the idle count. Both threads keep running.
            m_work = false;
            m_nPingCount = 0;
        }
    }
}
