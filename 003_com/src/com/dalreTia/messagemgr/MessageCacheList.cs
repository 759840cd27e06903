namespace com.dalreTia.messagemgr
{
	/// <summary>
	/// Keeps the latest full message per destination, keyed by the destination's ToString() text.
	/// </summary>
	public sealed class MessageCacheList
	{
		//***************************************
		//Cache List to store published messages
		private System.Collections.Hashtable cachedMessages;


		//*************************************************
		//C O N S T R U C T O R ##########################################
		//Method Name: MessageCacheList 
		//********************************************************
		public MessageCacheList()
		{
			cachedMessages=null;
			// The table is a synchronized wrapper. The methods below also lock its SyncRoot, so a
			// lookup followed by an insert happens as one step.
			cachedMessages = (System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable()));
		}// C O N S T R U C T O R ##########################################
		private void extractMessage(com.dalreTia.message.Message source, com.dalreTia.message.Message target) {
			if (source == null || target == null)
			{
				com.dalreTia.utils.CLog.printError(190, 1, "MessageCacheList.extractMessage大全:  msg inputs are null");
				return;
			}
			com.dalreTia.message.MessageBody sourceBody = source.MessageBody;
			com.dalreTia.message.MessageBody targetBody = target.MessageBody;
			// UpdateType 2 is set on every cached copy, whether new or refreshed.
			target.UpdateType = 2;
			target.Destination = (source.Destination);
			target.ReplyTo = (source.ReplyTo);
			System.Collections.IEnumerator fields = sourceBody.Values;
			while (fields.MoveNext())
			{
				com.dalreTia.message.MessageRecord.CField field = (com.dalreTia.message.MessageRecord.CField)fields.Current;
				short nPosition = field.nPosition;
				// The old field is removed first, so a field is replaced even when its type
				// changes between updates.
				targetBody.removeField(nPosition);
				try
				{
					switch (field.nFieldType)
					{
						case com.dalreTia.message.DataTypes.DTPE_INT_MSG_FIELD:
							targetBody.addInt(nPosition, sourceBody.getInt(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_LONG_MSG_FIELD:
							targetBody.addLong(nPosition, sourceBody.getLong(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_SHORT_MSG_FIELD:
							targetBody.addShort(nPosition, sourceBody.getShort(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_FLOAT_MSG_FIELD:
							targetBody.addFloat(nPosition, sourceBody.getFloat(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_DOUBLE_MSG_FIELD:
							targetBody.addDouble(nPosition, sourceBody.getDouble(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_STRING_MSG_FIELD:
							targetBody.addString(nPosition, sourceBody.getString(nPosition));
							break;
						case com.dalreTia.message.DataTypes.DTPE_BYTES_MSG_FIELD:
							byte[] btTmpField = sourceBody.getBytes(nPosition);
							targetBody.addBytes(nPosition, btTmpField);
							break;
					}
				}
				catch (com.dalreTia.message.MessageBodyException ex) {
					// A field that fails to copy is logged and skipped. Its old value was already
					// removed, so it is missing from the cached copy.
					com.dalreTia.utils.CLog.printError(191, 1, "MessageCacheList.extractMessage.错误: " + ex);
				}
			}
		}
	
		//********************************************************
		//Method Name: addPublishMessage
		//Synopsis: To insert a Message into the cache list
		//********************************************************
		public void addPublishMessage(com.dalreTia.message.Message msg)
		{
			if (msg == null)
			{
				com.dalreTia.utils.CLog.printError(193, 1, "MessageCachList.addPublishMessage: msg is null");
				return;
			}

			// Obmit Delta Update
			if (msg.isCachedMessage() != 1)
				return;

			//***************************************
			//variable oldMsg is to store the Message in CacheList
			com.dalreTia.message.Message oldMsg = null;

			//***************************************
			//Lock
			object syncRoot = this.cachedMessages.SyncRoot;
			System.Threading.Monitor.Enter(syncRoot);
			try
			{
				//***********************************
				//Find if there is a Message associated with the destination.
				//If yes, refresh it, otherwise, add a new one.
				oldMsg = null;
				// The key must be built the same way as in getMessage and destoryMessageList:
				// Destination.ToString().
				oldMsg = (com.dalreTia.message.Message)cachedMessages[msg.Destination.ToString()];

				if (oldMsg == null)//Is the first time added
				{
					//Make a new Message
					oldMsg = new com.dalreTia.message.Message();
					//Refresh message
					extractMessage(msg, oldMsg);
					//Insert the 1st Message
					cachedMessages[msg.Destination.ToString()] = oldMsg;
					com.dalreTia.utils.CLog.printDebug(2, "MessageCachList.addPublishMessage: The first time add cache msg: " + msg.Destination.ToString()+".");
				}
				else
				{
					//Refresh Message
					extractMessage(msg, oldMsg);
					// The cached Message is updated in place, so any instance already returned by
					// getMessage shows later updates.
					com.dalreTia.utils.CLog.printDebug(2, "MessageCachList.addPublishMessage: overwrite the same topic cache msg id:" + msg.MessageID+".");
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(syncRoot);
			}

			return;
		}// addPublishMessage ######################################

		//********************************************************
		//Method Name: getMessage
		//Synopsis: To get the Message from the cache list by Destination
		//********************************************************
		public com.dalreTia.message.Message getMessage(com.dalreTia.message.BaseDestination desc)
		{
			com.dalreTia.message.Message msg = null;
			object syncRoot = this.cachedMessages.SyncRoot;
			System.Threading.Monitor.Enter(syncRoot);
			try
			{
				// Returns null when nothing is cached for this destination.
				msg = (com.dalreTia.message.Message)cachedMessages[desc.ToString()];
			}
			finally
			{
				System.Threading.Monitor.Exit(syncRoot);
			}
			return msg;
		}// getMessage #############################################

		//********************************************************
		//Method Name: destoryMessageList 
		//Synopsis: To destory the Message List
		//********************************************************
		public void destoryMessageList(com.dalreTia.message.BaseDestination desc)
		{
			object syncRoot = this.cachedMessages.SyncRoot;
			System.Threading.Monitor.Enter(syncRoot);
			try
			{
				object objValue = cachedMessages[desc.ToString()];
				// Removing a key that is not present does nothing.
				cachedMessages.Remove(desc.ToString());
				System.Collections.ArrayList oldList = objValue as System.Collections.ArrayList;
				if (oldList != null)
					oldList.Clear();
				objValue = null;
			}
			finally
			{
				System.Threading.Monitor.Exit(syncRoot);
			}
		}//destoryMessageList #########################################
	}// E N D  O F  C L A S S ################################################
}// E N D  O F  N A M E S P A C E ##########################################
