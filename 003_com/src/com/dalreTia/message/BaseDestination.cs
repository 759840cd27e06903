using System;
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public class BaseDestination
    {
        public const byte PUBLISH = 0x00;
        public const byte QUEUE = 0x01;
        public const byte TEMP = 0x02;
        public const byte ADMIN = 0x03;
        public const byte AMMB = 0x04;

        protected internal string m_szName;
        protected internal string m_szToString;
        protected internal byte m_nType;
        protected internal bool m_bIsPersistent;

        public virtual byte Type
        {
            get
            {
                return m_nType;
            }
            set
            {
                m_nType = value;
                if (m_szName != null)
                {
                    update_toString();
                }
            }
        }

        public BaseDestination() : base()
        {
            m_bIsPersistent = false;
            m_nType = PUBLISH;
        }

        public BaseDestination(string szName) : base()
        {
            m_bIsPersistent = false;
            m_nType = PUBLISH;
            setName(szName);
        }

        public virtual void setName(string szName)
        {
            if (szName == null)
            {
                CLog.printError(150, 0, "Setting destination name to null");
                return;
            }

            // Names must be shorter than MAX_DESTINATION_LENGTH; a too-long or null name is logged
            // and the previous name is kept.
            if (szName.Length >= Consts.MAX_DESTINATION_LENGTH)
            {
                CLog.printError(151, 0, "Setting destination name(" + szName + ") too long, limit to " + Consts.MAX_DESTINATION_LENGTH);
                return;
            }

            m_szName = szName;
            update_toString();
        }

        public virtual string getName()
        {
            return m_szName;
        }

        private void update_toString()
        {
            if (m_nType == PUBLISH)
                m_szToString = "publish://" + m_szName;
            else if (m_nType == QUEUE)
                m_szToString = "queue://" + m_szName;
            else if (m_nType == TEMP)
                m_szToString = "temp://" + m_szName;
            else if (m_nType == ADMIN)
                m_szToString = "admin://" + m_szName;
            else if (m_nType == AMMB)
                m_szToString = "ammb://" + m_szName;
            else
                m_szToString = "unknown://" + m_szName;
        }

        public override string ToString()
        {
            return m_szToString;
        }

        public virtual void isPersistent(bool isPersistent)
        {
            m_bIsPersistent = isPersistent;
        }

        public virtual bool isPersistent()
        {
            return m_bIsPersistent;
        }

        /// <summary>
        /// The name is copied first so the later Type assignment rebuilds the text with the copied
        /// type; since setName is virtual a subclass's checks apply, and a rejected name leaves
        /// this name unchanged while type and flag are still copied.
        /// </summary>
        public virtual void copy(BaseDestination dest)
        {
            if (dest == null)
                return;

            setName(dest.getName());
            Type = dest.Type;
            isPersistent(dest.isPersistent());
        }
    };
}
