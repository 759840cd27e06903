/*
 * Holds the description of one service endpoint as plain settable values: name, host, port,
 * sequence name, LBFactor and a type byte, plus a public m_bActive flag. Nothing here checks the
 * values or links them, so callers fill them in after the empty constructor.
 */
using System;

namespace com.adaptiveMQ3.service
{
	public class ServiceInfo
	{
		virtual public int LBFactor
		{
			get
			{
				return lbFactor;
			}
			
			set
			{
				this.lbFactor = value;
			}
			
		}
		virtual public int Port
		{
			get
			{
				return port;
			}
			
			set
			{
				this.port = value;
			}
			
		}
		/// <summary>
		/// The setter takes any byte. The SERVICE_TYPE constants below (1 to 3) are the named
		/// values, but nothing enforces them.
		/// </summary>
		virtual public byte Type
		{
			get
			{
				return type;
			}
			
			set
			{
				this.type = value;
			}
			
		}
		virtual public System.String SequenceName
		{
			get
			{
				return sequenceName;
			}
			
			set
			{
				this.sequenceName = value;
			}
			
		}
		virtual public System.String Host
		{
			get
			{
				return host;
			}
			
			set
			{
				this.host = value;
			}
			
		}
		virtual public System.String Name
		{
			get
			{
				return name;
			}
			
			set
			{
				this.name = value;
			}
			
		}

        private System.String name;
        private System.String host;
        private System.String sequenceName;
        private int port;
        private int lbFactor;
        private byte type;

        public const byte SERVICE_TYPE_ALL = 1;
        public const byte SERVICE_TYPE_STANDBY = 2;
        public const byte SERVICE_TYPE_BLANCE = 3;
		
		public bool m_bActive;
		
		public ServiceInfo()
		{
		}
	}
}
