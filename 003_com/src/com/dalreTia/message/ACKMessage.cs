/*
 * Message carrying a message ID and a one-byte result code on top of the common IMessage fields.
 */
using System;
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public sealed class ACKMessage : IMessage
    {
        private Int32 m_nMessageID;
        private byte m_nResultCode;

        public Int32 MessageID
        {
            get
            {
                return m_nMessageID;
            }
            set
            {
                m_nMessageID = value;
            }
        }

        public byte ResultCode
        {
            get
            {
                return m_nResultCode;
            }
            set
            {
                m_nResultCode = value;
            }
        }

        public ACKMessage() : base()
        {
            m_nMessageID = 0;
            // The result code starts at 255, not 0, until a caller sets it.
            m_nResultCode = 255;
        }
    };
}
