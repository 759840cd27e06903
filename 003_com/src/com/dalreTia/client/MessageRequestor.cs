/*
 * Turns asynchronous messaging into a blocking request and reply. The request method creates a
 * temporary reply destination, marks the message as a P2P data request, and sends it with this
 * object as the listener. It then waits on an event that onMessage signals when the reply arrives.
 */
using System;
using com.dalreTia.message;
using com.dalreTia.event_c;
using System.Threading;
using com.dalreTia.client;
using com.dalreTia.utils;

namespace com.dalreTia.client
{
	public class MessageRequestor : IMessageListener
	{
		internal IClientSession mSession = null;
		internal String mTempTopic = null;
		internal Message mReplyMsg = null;
		internal AutoResetEvent mWaitEvent = null;
		private static String sTempDestName = "";

		public MessageRequestor(IClientSession session)
		{
			mSession = session;
		}

		public virtual Message request(Message msg)
		{
			// Waits up to 10000 milliseconds.
			return this.request(msg, 10000);
		}

		public virtual Message request(Message msg, long lWaitTime)
		{
			if (msg == null) return null;
			// A value of 0 waits without a time limit, and a negative value sends nothing.
			if (lWaitTime < 0) return null;

			mTempTopic = mSession.createTemporaryDestination(sTempDestName);
			msg.ReplyTo = mTempTopic;
			msg.MessageType = ConstsMessage.MSG_TYPE_DATA_REQ;
			msg.DataType = Message.DATA_P2P;
			// Fills in a default server ID only when none is set or it is empty.
			if((msg.SvrID == null) || (msg.SvrID.Length < 1))
			{
				msg.SvrID = "mq2D";
			}
			msg.p2pType = Message.P2P_TYPE_REQUEST;
			// Clears the previous reply, so a timeout returns null and not an old message.
			mReplyMsg = null;
			mWaitEvent = new AutoResetEvent(false);
			mSession.sendRqeust(msg, this);
			int nTime = (int)lWaitTime;
			if(nTime == 0)
			{
				mWaitEvent.WaitOne();
			}
			else
			{
				mWaitEvent.WaitOne(nTime, false);
			}
			// If the wait timed out before onMessage ran, this returns null.
			return mReplyMsg;
		}

		public virtual void onMessage(Message msg)
		{
			mReplyMsg = msg;
			mWaitEvent.Set();
		}
	}
}
