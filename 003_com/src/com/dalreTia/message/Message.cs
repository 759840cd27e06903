/*
 * Holds one message's routing header (id, destination, reply address, server and connection ids,
 * signal id, type flags) together with its field body, and builds replies. A new message starts as
 * a publish with an empty body and an empty signal id. Assigning the server id or the connection
 * id, directly or through createReplyMessage, switches the data type to P2P, so the order of those
 * assignments relative to a DataType set decides the final value. The send and group-field limits
 * are static and shared by every message in the process.
 */
using com.dalreTia.utils;

namespace com.dalreTia.message
{
	public sealed partial class Message:IMessage
	{
		private int __MessageID__ = 0;
		private byte __UpdateType__ = 0;
		
		private string __Destination__ = "";
		private string __ReplyTo__ = "";
		
		private MessageBody __MessageBody__ = new MessageBody();

		private string __SvrID__ = "";
		private int __ConnectionID__ = -1;
		private string __SignalID__;
		private byte __DataType__ = 0;
		
        private byte __P2pType__ = 0;

        private byte __IsCachedMessage__ = 0;

		/// <summary>Frame type codes: hello (ping), login control, publish, request, group publish.</summary>
		public const byte SVC_ID_HELLO = ConstsMessage.MSG_TYPE_CTRL_HB;
		public const byte APP_MSG_ID_CONTROL = ConstsMessage.MSG_TYPE_CTRL_LOGIN;
		public const byte APP_MSG_ID_P2P = ConstsMessage.MSG_TYPE_DATA_PUB;
		public const byte SVC_ID_MULTICAST_P2P_REQUEST = ConstsMessage.MSG_TYPE_DATA_REQ;
		public const byte APP_MSG_ID_MULTICAST_P2P = ConstsMessage.MSG_TYPE_DATA_PUB_GROUP;

		/// <summary>Control codes of the login control message.</summary>
		public const byte CTRL_LOGIN = ConstsMessage.CTRL_CODE_LOGIN;
		public const byte CTRL_UPDATE_SAT_INFO_BORKER = ConstsMessage.CTRL_CODE_LOGIN_SID;
		public const byte CTRL_UPDATE_VSINFO = ConstsMessage.CTRL_CODE_LOGIN_VS;

		/// <summary>
		/// Signal id starts as an empty string instead of the field default null, so readers of
		/// SignalID get "" on a fresh message.
		/// </summary>
		public Message()
		{
			MessageType = ConstsMessage.MSG_TYPE_DATA_PUB;
			SignalID = "";
		}
	    
		public  string Destination
		{
			get
			{
				return __Destination__; 
			}
			set
			{
				__Destination__ = null;
				__Destination__ = value;
            }
		}
		
		public  string ReplyTo
		{
			get
			{
				return __ReplyTo__;
            }
			set
			{
				__ReplyTo__ = null;
				__ReplyTo__ = value;
            }
		}
		
		public  int MessageID
		{
			get
			{
				return __MessageID__;
			}
			set
			{
				__MessageID__ = value;
            }
		}
		
		public  byte UpdateType
		{
			get
			{
				return __UpdateType__;
            }
			set
			{
				__UpdateType__ = value;
            }
		}
		
		public  MessageBody MessageBody
		{
			get
			{
				return __MessageBody__;
            }
			set
			{
				__MessageBody__ = null;
				__MessageBody__ = value;
            }
		}
		
		/// <summary>
		/// Static and mutable: the defaults are 5120 here and 2048 below, and the setters change
		/// the value for all messages at once, not per instance.
		/// </summary>
		public static int MAX_SEND_LENGTH = 1024 * 5;
		public static int MAX_GROUP_FIELD_LENGTH = 1024 * 2;
		
		public static void  setMaxGroupFieldLength(int nLen)
		{
			MAX_GROUP_FIELD_LENGTH = nLen;
		}
		
		public static void  setMaxSendLength(int outLen)
		{
			MAX_SEND_LENGTH = outLen;
		}
		
		public const byte INSERT = 0;
		public const byte UPDATE = 1;
		public const byte CACHE = 2;
		
		public  string SvrID
		{
			get
			{
				return __SvrID__;
            }
			set
			{
				// Any assignment, even of an empty string, marks the message as P2P; going back to
				// DATA_MQ needs a later DataType set.
				__SvrID__ = value;
				__DataType__ = DATA_P2P;
            }
		}
		
		public  int ConnectionID
		{
			get
			{
				return __ConnectionID__;
            }
			set
			{
				__ConnectionID__ = value;
				__DataType__ = DATA_P2P;
            }
		}
		
		public  string SignalID
		{
			get
			{
				return __SignalID__;
			}
			set
			{
				__SignalID__ = value;
            }
		}
		
		// 메시지 데이터 생성으로 얻어진 데이터 형식
		//   - 일반 메시지     : 0
		//   - P2P 메시지    : 1
		public const byte DATA_MQ = 0;
		public const byte DATA_P2P = 1;

		public  byte DataType
		{
			get
			{
				return __DataType__;
            }
			set
			{
				__DataType__ = value;
            }
		}
		

		//p2p 메시지 형식을 결정한다.
		//0 normal
		public const byte P2P_TYPE_NOMAL = 0;
		//1 request
		public const byte P2P_TYPE_REQUEST = 1;
		//2 reply
		public const byte P2P_TYPE_REPLY = 2;


        public byte p2pType
        {
            get
            {
                return __P2pType__;
            }
            set
            {
                __P2pType__ = value;
            }
        }
        
        
		/// <summary>
		/// The reply keeps the MessageID and gets a fresh empty body, and it is addressed to
		/// ReplyTo when that is non-empty, else back to Destination. For example, ReplyTo "" and
		/// Destination "a" give a reply to "a". Only a request copies the connection and server
		/// ids, which makes the reply P2P, and has its type set to reply; any other message yields
		/// a plain publish.
		/// </summary>
		public  Message createReplyMessage()
		{
			Message replyMsg = new Message();
			replyMsg.MessageID = MessageID;
			
			if (string.IsNullOrEmpty(ReplyTo))
			{
				replyMsg.Destination = Destination;
			}
			else
			{
				replyMsg.Destination = ReplyTo;
			}
			
			if (MessageType == ConstsMessage.MSG_TYPE_DATA_REQ)
			{
				replyMsg.ConnectionID = ConnectionID;
				replyMsg.SvrID = SvrID; 
				
				replyMsg.MessageType = ConstsMessage.MSG_TYPE_DATA_REPLY;
			}
			
			return replyMsg;
		}
		
		/// <summary>
		/// The setter and getter of the cached flag share one name and differ only by overload; the
		/// byte is stored as given, with no range check.
		/// </summary>
		public  void  isCachedMessage(byte isCachedMessage)
		{
			__IsCachedMessage__ = isCachedMessage;
		}
		
		public  byte isCachedMessage()
		{
			return __IsCachedMessage__;
		}
	}
}
