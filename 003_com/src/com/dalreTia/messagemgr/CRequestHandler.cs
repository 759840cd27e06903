using System;
namespace com.dalreTia.messagemgr
{
	//**********************************************
	//Class Name: 	CRequestHandler
	//Synopsis: 	This class manages the
	//		received result messages
	//**********************************************
	public sealed class CRequestHandler
	{
		private MessageProcessor msgProcessor;
		private com.dalreTia.net.base_Renamed.ClientSession session;
		private System.Collections.Hashtable hashtable;

		//********************************************************
		// C O N S T R U C T O R ///////////////////////////////////
		//Method Name: 	CRequestHandler
		//Synopsis: 	This method is constructor.
		//********************************************************
		public CRequestHandler(MessageProcessor msgProcess, com.dalreTia.net.base_Renamed.ClientSession session)
		{
			msgProcessor = null;
			this.session = null;
			hashtable = null;

			this.msgProcessor = msgProcess;
			this.session = session;
			this.hashtable = new System.Collections.Hashtable();
		}// C O N S T R U C T O R ////////////////////////////////////
		
		//********************************************************
		//Method Name:  addRequest
		//Synopsis: 	This method add the MessageId and
		//		the MessageRequestor to Hashtable
		//********************************************************
		public void addRequest(com.dalreTia.message.Message msg, com.dalreTia.client.MessageRequestor req)
		{
			//Get MessageID
			string messageId = msg.ReplyTo;
			com.dalreTia.utils.CLog.printDebug(2,"CRequestHandler.addRequest():"+messageId);

			//Provide same messageId avoid
			if(hashtable.Contains(messageId) == true) {
				com.dalreTia.utils.CLog.printError(3000,0,"CRequestHandler can not add dup request MessageId:"+messageId);
			    return;
			}
			// Requests are keyed by ReplyTo. onMessage looks them up by the reply's Destination,
			// so a reply is matched only when its destination text equals the request's ReplyTo.
			hashtable.Add(messageId, req);
		}// addRequest //############################################
		
		//*******************************************
		//Method Name: 	onMessage
		//Synopsis:  	This method is onMessage().
		//*******************************************
		public bool onMessage(com.dalreTia.message.Message msg)
		{
			string messageId = msg.Destination;
			com.dalreTia.utils.CLog.printDebug(2,"CRequestHandler.onMessage() item.gid="+messageId);
			// The Hashtable indexer returns null for a missing key, so an unknown reply is not an
			// exception.
			com.dalreTia.client.MessageRequestor req =
				(com.dalreTia.client.MessageRequestor)hashtable[messageId];

			//Can't find 
			if(null == req)
			{
				com.dalreTia.utils.CLog.printError(3000,0,"CRequestHandler can not find request MessageId:"+messageId);
				return false;
			}

			//Process Message
			req.onMessage(msg);

			//Remove the message processed
			hashtable.Remove(messageId);
			// The entry is removed only after req.onMessage returns. If the handler throws, the
			// entry stays in the table.
			return true;
		}// onMessage #################################################
	}// E N D O F  C L A S S ###########################################
}// E N D O F  N A M E S P A C E #####################################
