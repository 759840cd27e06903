/*
 * Routes every inbound message to its receivers. Control messages (types below MSG_TYPE_DATA_PUB)
 * handle heartbeats, login results and logout. AdministratorChannel and the ATS login topic go
 * only to the login listener, and replies go to the snapshot handler or the request manager.
 * Everything else goes to listeners registered for the exact destination and for wildcard patterns
 * that match it. mLookupTable caches which patterns match each concrete destination,
 * registerListener keeps that cache current when a pattern is added, and mDestList makes sure each
 * listener gets a message once.
 */
using System;
using System.Collections;
using com.dalreTia.event_c;
using com.dalreTia.net.base_Renamed;
using com.dalreTia.utils;
using com.dalreTia.message;

namespace com.dalreTia.messagemgr
{
	public sealed class MessageProcessorIn
	{
		
		/// <summary>
		/// Exact destination mapped to an ArrayList of IMessageListener.
		/// </summary>
		private Hashtable mListenerTable = null;
		/// <summary>
		/// Wildcard pattern (as accepted by Utils.isWildcard) mapped to an ArrayList of listeners.
		/// </summary>
		private Hashtable mWildcardListenerTable = null;
		/// <summary>
		/// Concrete destination mapped to the ArrayList of wildcard patterns that match it, filled
		/// when the first message for that destination arrives.
		/// </summary>
		private Hashtable mLookupTable = null;
		private MessageProcessor mProcessor = null;
		private MessageCacheList mwaitingMessages = null;
		private CSystemHandler mSysHandle = null;
		private CRequestHandler mReqHandle = null;
		private IMessageListener mLogListener = null;
		/// <summary>
		/// Listeners already given the current message; emptied at the end of each data dispatch.
		/// </summary>
		private ArrayList mDestList = null;
		private com.dalreTia.net.base_Renamed.CSubscribeImageHandler mSubImageHandler = null;
		
		/// <summary>
		/// processor.getSystemHandler() must already return the handler here, which is why
		/// MessageProcessor builds its CSystemHandler first.
		/// </summary>
		public MessageProcessorIn(MessageProcessor processor)
		{

            mListenerTable = null;
            mWildcardListenerTable = null;
            mLookupTable = null;
            mProcessor = null;
            mwaitingMessages = null;
            mSysHandle = null;
            mReqHandle = null;
            mLogListener = null;
            mDestList = null;
            mSubImageHandler = null;

            mListenerTable = new Hashtable();
			mWildcardListenerTable = new Hashtable();
			mLookupTable = new Hashtable();
			mDestList = new ArrayList();
			
			mwaitingMessages = new MessageCacheList();
			mProcessor = processor;
			mSysHandle = processor.getSystemHandler();
		}
		
		public void  setRequestManager(CRequestHandler requestHandler)
		{
			mReqHandle = requestHandler;
		}
		
		public void setSubImageHander(com.dalreTia.net.base_Renamed.CSubscribeImageHandler subImageHandler)
		{
			mSubImageHandler = subImageHandler;
		}
		
		public void  setLoginListener(IMessageListener msgListener)
		{
			mLogListener = msgListener;
		}
		
		/// <summary>
		/// Empties each list but keeps the keys, so table entries and lookup-cache entries stay and
		/// later registrations reuse the same lists.
		/// </summary>
		public void  clearListener()
		{
			foreach(ArrayList listeners in mListenerTable.Values) 
			{
				listeners.Clear();
			}
			foreach(ArrayList listeners in mWildcardListenerTable.Values) 
			{
				listeners.Clear();
			}
		}
		
		/// <summary>
		/// Heartbeats need no action here, since MessageProcessor.addInMessage has already reset
		/// the writer's ping. Unknown control types are only logged.
		/// </summary>
		private void  reportControlMessage(IMessage message)
		{
			ControlMessage msg = (ControlMessage) message;
			byte type = msg.MessageType;
			switch (type)
			{
				
				case ConstsMessage.MSG_TYPE_CTRL_HB: 
					break;
				
				case ConstsMessage.MSG_TYPE_CTRL_LOGIN:
                    //Login control message from server, for login control. 
                    mProcessor.doLoginResult(msg.MessageBody);
					break;
				
				case ConstsMessage.MSG_TYPE_CTRL_LOGOUT: 
					CLog.printInfo("Received logout message.");
					mProcessor.logout();
					break;
				
				default: 
					CLog.printError(1000, 0, "not supported message type:" + type);
					break;
				
			}
		}
		
		public void addMessage(IMessage msg)
		{
			byte type = msg.MessageType;
			if (type < ConstsMessage.MSG_TYPE_DATA_PUB)
			{
				reportControlMessage(msg);
				return ;
			}
			
			Message message = (Message) msg;
			string dest = message.Destination;
			// Messages for AdministratorChannel and the login result on SYS.ATS.LOGIN go only to
			// the login listener and never to registered listeners.
			if (dest.Equals("AdministratorChannel") || dest.Equals(ConstsMessage.TOPIC_ATS_LOGIN))
			{
				if (mLogListener != null)
				{
					mLogListener.onMessage(message);
				}
				return ;
			}
			// Replies never reach registered listeners. Destinations containing the snapshot or
			// full-quote prefix go to the image handler and all others go to the request manager,
			// so both must be set before replies arrive.
			if (message.MessageType == ConstsMessage.MSG_TYPE_DATA_REPLY)
			{
                if (dest.IndexOf(Constants.SNAPSHOT_DESTINATION_PREFIX) > -1
                    || dest.IndexOf(Constants.FULLQUOTE_DESTINATION_PREFIX) > -1)
                {
                    mSubImageHandler.onMessage(message, dest);
                    
                }
                else
                {
                    mReqHandle.onMessage(message);
                }
				return ;
			}
						
			//begin to checkout destination
			ArrayList listeners = (ArrayList) mListenerTable[dest];
			
			if (listeners != null)
			{
				processListenerForMessage(message, listeners);
			}
			// The first message for a destination tests every wildcard pattern once, and later
			// messages reuse the cached result. For example, with patterns A and B where only A
			// matches destination X, mLookupTable[X] becomes [A] and the next message for X skips
			// the scan.
			ArrayList wildCardDestList = (ArrayList) mLookupTable[dest];
			if (wildCardDestList == null)
			{
				wildCardDestList = new ArrayList();
				
				System.String[] keys = new System.String[mWildcardListenerTable.Keys.Count];
				mWildcardListenerTable.Keys.CopyTo(keys, 0);
				foreach (System.String key in keys)
				{
					if (Utils.matchDestination(key, dest))
					{
						wildCardDestList.Add(key);
					}
				}
				if (mWildcardListenerTable != null)
					mLookupTable[dest] = wildCardDestList;
			}
			
			foreach (System.String wildCardDest in wildCardDestList)
			{
				ArrayList wildCardDestListeners = (ArrayList) mWildcardListenerTable[wildCardDest];
				if (wildCardDestListeners != null)
					processListenerForMessage(message, wildCardDestListeners);
			}
			
			// Clearing the list lets the same listeners receive the next message.
			mDestList.Clear();
			message = null;
			
			return ;
		}
		
		/// <summary>
		/// A listener already in mDestList is skipped, so one registered under both the exact
		/// destination and a matching pattern gets the message only once. It is recorded before
		/// onMessage runs, and an exception from one listener is swallowed so the rest still
		/// receive the message.
		/// </summary>
		private void processListenerForMessage(Message message, ArrayList listeners)
		{
			foreach (Object listener in listeners)
			{
				try
				{
					if (!mDestList.Contains(listener))
					{
						mDestList.Add(listener);
						((IMessageListener) listener).onMessage(message);
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		/// <summary> register array list to table,duplicated register will be neglected.</summary>
		public void registerListener(String destination, IMessageListener listen)
		{
			ArrayList al = null;
			bool isWildcard = false;
			
			//create sub hash table if required.
			if (Utils.isWildcard(destination))
			{
				al = (ArrayList) mWildcardListenerTable[destination];
				isWildcard = true;
			}
			else
			{
				al = (ArrayList) mListenerTable[destination];
			}
			
			// A new wildcard pattern is also added to the cached match list of every already-seen
			// destination it matches, so the lookup cache does not miss it. Destinations not yet
			// seen build their list on their first message.
			if (al == null)
			{
				al = new ArrayList();
				
				if (isWildcard)
				{
					mWildcardListenerTable[destination] = al;
					System.String[] keys = new System.String[mLookupTable.Keys.Count];
					mLookupTable.Keys.CopyTo(keys, 0);
					foreach (System.String key in keys)
					{
						if (Utils.matchDestination(destination, key))
						{
							ArrayList lookupDestList = (ArrayList) mLookupTable[key];
							if (lookupDestList != null)
							{
								if (!lookupDestList.Contains(destination))
								{
									lookupDestList.Add(destination);
								}
							}
						}
					}
				}
				else
				{
					mListenerTable[destination] = al;
				}
			}
			
			if (!al.Contains(listen))
			{
				al.Add(listen);
			}
		}
		
		/// <summary>
		/// A null listener removes the whole destination or pattern entry. Otherwise only that
		/// listener leaves the list, and the list stays even if it is now empty. mLookupTable is
		/// not touched, but addMessage skips any pattern no longer present in
		/// mWildcardListenerTable.
		/// </summary>
		public void  removeListener(System.String destination, IMessageListener listen)
		{
			ArrayList listeners = null;
			
			if (Utils.isWildcard(destination))
			{
				if (listen == null)
				{
					mWildcardListenerTable.Remove(destination);
				}
				else
				{
					listeners = (ArrayList) mWildcardListenerTable[destination];
				}
			}
			else
			{
				if (listen == null)
				{
					mListenerTable.Remove(destination);
				}
				else
				{
					listeners = (ArrayList) mListenerTable[destination];
				}
			}
			
			if (listeners != null)
			{
				listeners.Remove(listen);
			}
		}

        public void getCachedMessage(IMessageListener listener)
        {
        }

	}
}
