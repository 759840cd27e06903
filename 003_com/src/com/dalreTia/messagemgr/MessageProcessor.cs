/*
 * Coordinates one client connection's message traffic. Outgoing messages are checked and queued on
 * the write service. Each incoming message resets the writer's ping and then goes to
 * MessageProcessorIn for dispatch. Login takes two steps: login() queues a credential message
 * built from the ClientInfo, and when the server's login control message comes back through
 * MessageProcessorIn, doLoginResult sets mIsLogon. That flag gates sendMessage, both subscribe
 * overloads, sendControl and the list unsubscribe. Reader and Writer must be assigned before
 * connectSwitch, addInMessage or any send is called.
 */
using System;
using System.Collections.Generic;

using com.dalreTia.message;
using com.dalreTia.client;
using com.dalreTia.net;
using com.dalreTia.convert;
using com.dalreTia.net.base_Renamed;
using com.dalreTia.utils;
using com.dalreTia.event_c;

namespace com.dalreTia.messagemgr
{
	
	public sealed class MessageProcessor
	{
        private com.dalreTia.client.ClientInfo mClientInfo;
		
		private MessageProcessorIn mProcessorIn;


		private com.dalreTia.net.base_Renamed.AbstractReadService mReader;
		private com.dalreTia.net.base_Renamed.AbstractWriteService mWriter;
		private com.dalreTia.client.IClientConnection mConnection;
		/// <summary>
		/// Ping interval copied to the writer when Writer is set: 30 by default, or 15 when the
		/// protocol number is above 2.
		/// </summary>
		internal int mLoginDely = 30;
		
		private MessageSenderAck mMessageAck;

		private object mLockSent;
		private object mLockLogin;
		private volatile int mProcessFlag;
		/// <summary>
		/// Set to true only in doLoginResult on result code 1, and set back to false when a
		/// DISCONNECTED event passes through sendEvent.
		/// </summary>
		internal bool mIsLogon;
		
		private com.dalreTia.net.base_Renamed.ClientSession inSession;
		private CSystemHandler mSystemHandler;
		
		/// <summary>
		/// Only forwards the listener to MessageSenderAck, which calls onMessageFault for a message
		/// that has used up its one resend.
		/// </summary>
		public com.dalreTia.event_c.ISenderListener SenderListener
		{
			set
			{
				if (mMessageAck != null)
					mMessageAck.SenderListener = value;
			}
			
		}
		public int PingInterval
		{
			
			get
			{
				return mLoginDely;
			}
			
			// A negative value falls back to 15 (for example, -1 gives 15), while zero is kept as
			// given.
			set
			{
				mLoginDely = value;
				if (mLoginDely < 0)
					mLoginDely = 15;
			}
			
		}
		public com.dalreTia.net.base_Renamed.AbstractReadService Reader
		{
			set
			{
				mReader = value;
			}
			
		}
		public com.dalreTia.net.base_Renamed.AbstractWriteService Writer
		{
			set
			{
				mWriter = value;
				// The writer takes whatever interval is current at this moment, so PingInterval
				// should be set before Writer.
				mWriter.PingInterval = mLoginDely;
			}
			
		}
		
		public MessageProcessor(com.dalreTia.client.IClientConnection conn, com.dalreTia.client.ClientInfo info)
		{
            mClientInfo = null;
            mProcessorIn = null;
            mReader = null;
            mWriter = null;
            mConnection = null;
            mLoginDely = 30;

            mMessageAck = null;

            mLockSent = new object();
            mLockLogin = new object();
            mProcessFlag = 0;
            mIsLogon = false;
            inSession = null;
            mSystemHandler = null;
			
			mClientInfo = info;
			
			if (mClientInfo.Protocol > 2)
			{
				mLoginDely = 15;
			}
			

			// Created before MessageProcessorIn, because that class's constructor reads the
			// handler back through getSystemHandler.
			mSystemHandler = new CSystemHandler(this);
			mProcessorIn = new MessageProcessorIn(this);
			mConnection = conn;

			mMessageAck = new MessageSenderAck(this);
		}
		
		public MessageProcessorIn getProcessorIn()
		{
			return mProcessorIn;
		}
		
		/// <summary>
		/// Replies that are not snapshot or full-quote go to the request manager passed on here, so
		/// this should run before such replies arrive.
		/// </summary>
		public void  setClientSession(ClientSession session)
		{
			inSession = session;
			mProcessorIn.setRequestManager(inSession.getRequstManager());
		}
		
		public void  connectSwitch()
		{
			CLog.printDebug(2, "MessageProcessor.connectSwitch called.");
			mReader.work();
		}
		
		public void  logout()
		{
			mConnection.stop();
		}
		
		public CSystemHandler getSystemHandler()
		{
			return mSystemHandler;
		}
		
		public void  removeSenderListener(ISenderListener oListener)
		{
			if (mMessageAck != null)
				mMessageAck.removeSenderListener(oListener);
		}
		
		/// <summary>
		/// Every inbound message, control or data, passes through here, so resetPing runs once per
		/// message before MessageProcessorIn dispatches it.
		/// </summary>
		public void  addInMessage(IMessage msg)
		{
			CLog.printDebug(2, "MessageProcessor.addInMessage called." + msg.MessageType);
			mWriter.resetPing();
			mProcessorIn.addMessage(msg);
		}
		
		/// <summary>
		/// DISCONNECTED also closes the writer and clears the login flag, so later sends return -1
		/// or throw until the next successful login. Every code, DISCONNECTED included, is then
		/// forwarded to the connection.
		/// </summary>
		public void  sendEvent(int nCode)
		{
			switch (nCode)
			{
				
				case Connection.DISCONNECTED: 
					mWriter.close();
					mIsLogon = false;
					break;
				
			}
			mConnection.sendEvent(nCode);
		}
		
		public void  setLoginListener(IMessageListener msgListener)
		{
			mProcessorIn.setLoginListener(msgListener);
		}
		
		/// <summary>
		/// Returns -1 when SvrID or Destination is null, or when DataType is 98 and ReplyTo is
		/// null. Otherwise it sets a ConnectionID of -1 to the login connection id, turns a
		/// publish-type message into point-to-point and returns 0. The message is changed in place.
		/// </summary>
		internal int checkSend(Message message)
		{
			bool valid = true;
			if (message.SvrID == null || message.Destination == null)
			{
				valid = false;
			}
			if (valid)
			{
				if (message.DataType == 98)
				{
					if (message.ReplyTo == null)
					{
						valid = false;
					}
				}
			}
			if (!valid)
			{
				CLog.printError(290, 1, "Send message failed,message is invalid.");
				return - 1;
			}
			
			CLog.printDebug(2, "message prepare start.");
			if (message.ConnectionID == - 1)
			{
				message.ConnectionID = mClientInfo.LoginConnID;
			}
			if (message.MessageType == ConstsMessage.MSG_TYPE_DATA_PUB)
				message.MessageType = ConstsMessage.MSG_TYPE_DATA_P2P;
			
			return 0;
		}
		
		/// <summary>
		/// Returns -1 before login or when checkSend rejects the message, and 0 once it is queued.
		/// Only types above 90 are cast to Message, and of those only DATA_P2P ones are checked;
		/// all other messages are queued as given.
		/// </summary>
		public int sendMessage(IMessage msg)
		{
			int result = 0;
			if (!mIsLogon)
			{
				CLog.printDebug(2, "login first,please.");
				return - 1;
			}
			
			if (msg.MessageType > 90)
			{
				Message message = (Message) msg;
				if (message.DataType == Message.DATA_P2P)
				{
					if (checkSend(message) == - 1)
						return - 1;
				}
			}
			
			mWriter.addMessage(msg);
			return result;
		}
		
		/// <summary>
		/// Called from MessageSenderAck's retry path; it skips the login check and validation that
		/// sendMessage applies.
		/// </summary>
		public void  resendMessage(IMessage msg)
		{
			mWriter.addMessage(msg);
			CLog.printDebug(2, "message readd to awaiting and resent,type=" + msg.MessageType);
		}
		
		/// <summary>
		/// Picks one of three login forms. A SID longer than 2 characters comes first, then a
		/// prepared LoginMessage, then username and password. For example, a SID of "ab" is too
		/// short, so the next form is tried.
		/// </summary>
		internal void  prepareLoginData(ClientInfo info, System.String clientId)
		{
			ControlMessage ctrlMsg = null;
			System.String sid = info.SID;
            if (sid != null && sid.Length > 2)
            {
                ctrlMsg = MessageUtils.getSIDLoginInfo(sid, info.LoginConnID);
				mWriter.addMessage(ctrlMsg);
			}
			else if (info.LoginMessage != null)
			{
                Message msg = info.LoginMessage;
				mWriter.addMessage(MessageUtils.getVsLogin(msg));
			}
			else
			{
				ctrlMsg = MessageUtils.getUserInfo(info.Username, info.Password, clientId, info.LoginConnID);
				mWriter.addMessage(ctrlMsg);
			}
			mWriter.setLoingDely(15);
			CLog.printDebug(2, "send login message.");
		}
		
		/// <summary>
		/// On code 1 the server's connection id is stored on both ClientInfo and the connection.
		/// mIsLogon is set before CONNECTION_LOGIN_SUCCESS is raised, so a listener reacting to
		/// that event can already send.
		/// </summary>
		internal void  doLoginResult(MessageBody body)
		{
			CLog.printDebug(2, "received loginResult message.");
			
			MessageUtils.LoginResult result = MessageUtils.parseLoginResult(body);
			if (result.nCode == 1)
			{
				mClientInfo.LoginID = result.nConnID;
				mConnection.ConnectionID = result.nConnID;
				mIsLogon = true;
				sendEvent(IEventListener.CONNECTION_LOGIN_SUCCESS);
				mWriter.loginAck(true);
			}
			else
			{
				// Any code other than 1 gets a negative ack on the writer and ends in a
				// DISCONNECTED event, which also closes the writer.
				mWriter.loginAck(false);
				CLog.printInfo("login failed,code=" + result.nCode + ",msg=" + result.szCmdString);
				// When the server text contains this phrase, a message on AdministratorChannel
				// carrying the same phrase is routed through MessageProcessorIn, which hands that
				// channel only to the login listener. Errors while building it are ignored, so the
				// disconnect below still happens.
				if (result.szCmdString.IndexOf("更新本行情软件") > - 1)
				{
					try
					{
						Message mgr = new Message();
						mgr.Destination = "AdministratorChannel";
						mgr.MessageBody.addString(3, "更新本行情软件");
						mProcessorIn.addMessage(mgr);
					}
					catch (Exception)
					{
					}
				}
				sendEvent(Connection.DISCONNECTED);
			}
		}
		
		/// <summary>
		/// Only queues the login request; mIsLogon stays false until doLoginResult handles the
		/// server's reply.
		/// </summary>
		public void  login(ClientInfo cInfo, System.String strClientID)
		{
			try
			{
				prepareLoginData(cInfo, strClientID);
			}
			catch (ConnectionException c)
			{
				throw c;
			}
		}
		
		/// <summary>
		/// Throws ConnectionException instead of queuing when not logged in.
		/// </summary>
		private void  sendControl(ControlMessage msg)
		{
			if (mIsLogon)
			{
				mWriter.addMessage(msg);
			}
			else
			{
				throw new ConnectionException("connection not loged.");
			}
		}
		
		/// <summary>
		/// Wraps the single destination in a one-item list, so one destination or many use the same
		/// batch subscribe message.
		/// </summary>
		public void  subscribe(System.String desc)
		{
			if (!mIsLogon)
			{
				sendEvent(IEventListener.ERR_SUBSCRIB_LOGIN);
				throw new ConnectionException("connection not loged.");
			}
			List<string> destination = new List<string>();
			destination.Add(desc);
			ControlMessage msg = MessageUtils.getBatchDestination(destination, ConstsMessage.MSG_TYPE_CTRL_SUB, ConstsMessage.CTRL_CODE_SUB_BATCH);
			CLog.printDebug(2, "send sbscription message.");
			sendControl(msg);
		}

        public void subscribe(List<string> destinationList)
        {
            if (!mIsLogon)
            {
                sendEvent(71);
                throw new ConnectionException("connection not loged.");
            }
            ControlMessage msg = MessageUtils.getBatchDestination(destinationList, ConstsMessage.MSG_TYPE_CTRL_SUB, ConstsMessage.CTRL_CODE_SUB_BATCH);
            CLog.printDebug(2, "send sbscription message.");
            sendControl(msg);
        }

        /// <summary>
        /// Checks login itself and then queues directly on the writer, not through sendControl.
        /// </summary>
        public void unsubscribe(List<string> destinationList)
        {
            if (!mIsLogon)
            {
                sendEvent(71);
                throw new ConnectionException("connection not loged.");
            }
            ControlMessage msg = MessageUtils.getBatchDestination(destinationList, ConstsMessage.MSG_TYPE_CTRL_UNSUB, ConstsMessage.CTRL_CODE_UNSUB_BATCH);
            CLog.printDebug(2, "send unsubcribe message.");
            mWriter.addMessage(msg);
        }
		
		public void  registerInfor(System.String svalue)
		{
		}
		
		internal void  processResponse(byte[] data)
		{
			CLog.printDebug(2, "response packet.");
		}

		/// <summary>
		/// Unlike the list overload, this one queues without checking mIsLogon.
		/// </summary>
		public void unsubscribe(System.String desc)
		{
            List<string> destination = new List<string>();
            destination.Add(desc);
            ControlMessage msg = MessageUtils.getBatchDestination(destination, ConstsMessage.MSG_TYPE_CTRL_UNSUB, ConstsMessage.CTRL_CODE_UNSUB_BATCH);
            CLog.printDebug(2, "send unsubcribe message.");
            mWriter.addMessage(msg);
		}
		
		public void  addPublishedMessage(Message message)
		{
		}
		
		public void  addAckMessage(int iMessageId, byte nACKResult)
		{
		}

		internal void  getServerPingResult()
		{
			mConnection.getServerPingResult();
		}
	}
}
