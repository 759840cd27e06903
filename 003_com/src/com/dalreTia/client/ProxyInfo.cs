/*
 * Holds the proxy type, host, port and optional credentials; the port defaults to 8080.
 */
namespace com.dalreTia.client
{
	public class ProxyInfo
	{
		public int m_nProxyType = 0;
		public string m_strProxyHost = null;
		public int m_nProxyPort = 8080;
		public string m_sProxyUsername = null;
		public string m_sProxyPassword = null;

		public ProxyInfo()
		{
		}
	}
}
