/*
 * Tracks published messages that may need resending and reports those that give up. Each
 * MessageEntry holds its message, a send time in milliseconds and a retry count. resend() allows
 * one resend through MessageProcessor.resendMessage; on any later call it reports the message ID
 * through onMessageFault and returns false.
 */
using System;
using System.Collections;
using com.dalreTia.message;
using com.dalreTia.event_c;
using com.dalreTia.utils;
using com.dalreTia.client;
using com.dalreTia.convert;

namespace com.dalreTia.messagemgr
{
	public sealed class MessageSenderAck
	{

		private ArrayList mAwaitingQueues;
		private MessageProcessor mMsgProcessor;
		private ISenderListener mAckListener;
		private Object mLock1 = new Object();

		public ISenderListener SenderListener
		{
			set
			{
				mAckListener = value;
			}

		}

		public MessageSenderAck(MessageProcessor msgProcessor)
		{
			mAwaitingQueues = null;
			mMsgProcessor = null;
			mAckListener = null;
			// Wrapped with ArrayList.Synchronized, and additionally locked on this instance in
			// addPublishedMessage.
			mAwaitingQueues = System.Collections.ArrayList.Synchronized(new ArrayList(10));
			mMsgProcessor = msgProcessor;

		}

		public void  removeSenderListener(ISenderListener oListener)
		{
			mAckListener = null;
		}

		public void  addPublishedMessage(Message message)
		{
			lock (this)
			{
				mAwaitingQueues.Add(new MessageEntry(this, message));
			}
		}

		private sealed class MessageEntry
		{
			private void  InitBlock(MessageSenderAck enclosingInstance)
			{
				this.mOutterInstance = enclosingInstance;
			}

			private MessageSenderAck mOutterInstance;
			
			public Message message;
			public long lastSentTime;
			public short retryTime;

			public MessageSenderAck _Outer_Instance
			{
				get
				{
					return mOutterInstance;
				}
			}

			public MessageEntry(MessageSenderAck enclosingInstance, Message msg)
			{
				InitBlock(enclosingInstance);
				message = msg;
				// Ticks count 100-nanosecond units, so subtracting the fixed offset and dividing
				// by 10000 gives a count in milliseconds.
				lastSentTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
				retryTime = 0;
			}

			public bool resend()
			{
				// The first call raises retryTime to 1 and resends. Any later call raises it to 2
				// or more, reports the fault and returns false, so each message is resent at most
				// once.
				retryTime++;
				if (retryTime > 1)
				{
					if (_Outer_Instance.mAckListener != null)
						_Outer_Instance.mAckListener.onMessageFault(message.MessageID);
					return false;
				}
				
				lastSentTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
				
				mOutterInstance.mMsgProcessor.resendMessage(message);
				return true;
			}
		}
	}
}
