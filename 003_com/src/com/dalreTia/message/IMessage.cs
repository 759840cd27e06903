/*
 * Abstract base for all messages, holding the message type byte, a body, two raw byte streams and
 * a link to another message.
 */
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public abstract class IMessage
    {
        byte m_nMessageType;
        IMessage m_linkMessage;
        byte[] m_stream;
        byte[] m_wsStream;
        MessageBody m_messageBody;

        public byte MessageType
        {
            get
            {
                return m_nMessageType;
            }
            set
            {
                m_nMessageType = value;
            }
        }

        /// <summary>
        /// Every message starts with its own empty body, so MessageBody is non-null until a caller
        /// assigns null.
        /// </summary>
        public IMessage() : base()
        {
            m_linkMessage = null;
            m_stream = null;
            m_wsStream = null;
            m_messageBody = new MessageBody();
        }

        public MessageBody MessageBody
        {
            get
            {
                return m_messageBody;
            }
            set
            {
                m_messageBody = null;
                m_messageBody = value;
            }
        }

        /// <summary>
        /// Stream and WsStream just store and return the given array reference, with no checks.
        /// </summary>
        public byte[] Stream
        {
            get
            {
                return m_stream;
            }
            set
            {
                m_stream = value;
            }
        }

        public virtual byte[] WsStream
        {
            get
            {
                return m_wsStream;
            }
            set
            {
                m_wsStream = value;
            }
        }

        /// <summary>
        /// The overload with an argument stores the link and the one without returns it; it is null
        /// until set.
        /// </summary>
        public virtual void linkMessage(IMessage linkMsg)
        {
            m_linkMessage = linkMsg;
        }

        public virtual IMessage linkMessage()
        {
            return m_linkMessage;
        }
    };
}
