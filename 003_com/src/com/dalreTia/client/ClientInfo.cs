/*
 * Holds the settings for one client connection: host, port, protocol, credentials, optional proxy,
 * and login and session data. Every field starts with a default, so an instance built with no
 * further calls targets the loopback host on port 8088 over TCP. Setters check their input and log
 * an error rather than throw.
 */
using System;
using com.dalreTia.message;
using com.dalreTia.utils;

namespace com.dalreTia.client
{
	public class ClientInfo
	{
		/// <summary>
		/// Indexed by the PROTOCOL_* values, so entry 0 is an unused empty name and the order must
		/// match those constants.
		/// </summary>
		public static readonly String[] PROTOCOL_NAME = new String[] {"", "TCP", "TCPS", "HTTP", "HTTPS"};

		public const int PROTOCOL_TCP = 1;
		public const int PROTOCOL_TCPS = 2;
		public const int PROTOCOL_HTTP = 3;
		public const int PROTOCOL_HTTPS = 4;

		public const int ProxySocks4 = 1;
		public const int ProxySocks5 = 2;
		public const int ProxyHttp = 3;
		public const int ProxyIE = 4;

		private String _address = "127.0.0.1";
		private int _port = 8088;
		private String _username = "";
		private String _password = "";
		private int _protocol = PROTOCOL_TCP;
		private bool _RMIOveHTTP = false;
		private ProxyInfo _proxy = null;
		private int _LoginID = -1;
		private Message _LoginMessage = null;
		private String _SID = "";

		/// <summary>
		/// Returns "" for 0 and the matching name for 1 to 4.
		/// </summary>
		public static String getProtocolName(int nProtocol)
		{
			return PROTOCOL_NAME[nProtocol];
		}

		public int Protocol
		{
			get{ return _protocol; }
			set{ _protocol = value; }
		}

		/// <summary>
		/// Reads and writes the same _LoginID field as LoginID, so setting either property changes
		/// both.
		/// </summary>
		public int LoginConnID
		{
			get{ return _LoginID; }
			set{ _LoginID = value; }
		}

		public ProxyInfo Proxy
		{
			get{ return _proxy; }
		}

		public int LoginID
		{
			get{ return _LoginID; }
			set{ _LoginID = value; }
		}

		public String AddressHost
		{
			get{ return _address; }
		}

		public int AddressPort
		{
			get{ return _port; }
		}

		public String Username
		{
			get{ return _username; }
		}

		public String Password
		{
			get{ return _password; }
		}

		public Message LoginMessage
		{
			get{ return _LoginMessage; }
			set{ _LoginMessage = value; }
		}

		public String SID
		{
			get{ return _SID; }
			set{ _SID = value; }
		}

		public ClientInfo()
		{
		}

		/// <summary>
		/// Keeps only the text before the first '/'. For example, "srv/app" stores "srv".
		/// </summary>
		public void setAddress(string host, int port)
		{
			String[] hosts = host.Split('/');
			_address = hosts[0];
			_port = port;
		}

		/// <summary>
		/// On rejected input the earlier username and password stay unchanged and only an error is
		/// logged. Each length must be strictly below its maximum, so a username exactly
		/// MAX_USERNAME_LEN long is refused.
		/// </summary>
		public void setUser(String username, String password)
		{
			if(username == null || password == null)
			{
				CLog.printError(100, 0, "not exist username or password ");
			}
			else if(username.Length >= Consts.MAX_USERNAME_LEN)
			{
				CLog.printError(101, 0, "user name length is "+Consts.MAX_USERNAME_LEN);
			}
			else if(password.Length >= Consts.MAX_PASSWORD_LEN)
			{
				CLog.printError(102, 0, "user password length is "+Consts.MAX_PASSWORD_LEN);
			}
			else
			{
				_username = username;
				_password = password;
			}
		}

		/// <summary>
		/// Creates the ProxyInfo on first use and then overwrites every field on each call.
		/// </summary>
		public void setProxyInfo(int proxyType, String proxyHost, int proxyPort, String proxyUser, String proxyPass)
		{
			if(_proxy == null)
			{
				_proxy = new ProxyInfo();
			}
			_proxy.m_nProxyType = proxyType;
			_proxy.m_strProxyHost = proxyHost;
			_proxy.m_nProxyPort = proxyPort;
			_proxy.m_sProxyUsername = proxyUser;
			_proxy.m_sProxyPassword = proxyPass;
		}
	}
}
