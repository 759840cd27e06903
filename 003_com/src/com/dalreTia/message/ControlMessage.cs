/*
 * Message that adds a single control code byte, zero until set, to the common IMessage fields.
 */
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public sealed class ControlMessage : IMessage
    {
        private byte m_nControlCode;

        public byte ControlCode
        {
            get
            {
                return m_nControlCode;
            }
            set
            {
                m_nControlCode = value;
            }
        }

        public ControlMessage() : base()
        {
            m_nControlCode = 0;
        }
    };
}
