/*
 * Picks the connection class that matches ClientInfo.Protocol after logging the version, host,
 * port and protocol name. Values 1 to 4 map to the TCP, TCPS, HTTP and HTTPS classes.
 */
using System;
using com.dalreTia.net;
using com.dalreTia.utils;

namespace com.dalreTia.client
{
	public class ClientConnectionFactory
	{
		public static String Version
		{
			get{ return "CEDAv4.2.4.032 ver."; }
		}

		public static IClientConnection createConnection(ClientInfo info)
		{
			CLog.printInfo(Version);
			CLog.printInfo("connect server : "+info.AddressHost);
			CLog.printInfo("connect port : "+info.AddressPort+" - "+ClientInfo.getProtocolName(info.Protocol));
			if(info.Protocol == ClientInfo.PROTOCOL_TCP) return new TcpClientConnection(info);
			if(info.Protocol == ClientInfo.PROTOCOL_TCPS) return new SslClientConnection(info);
			if(info.Protocol == ClientInfo.PROTOCOL_HTTP) return new WsClientConnection(info);
			if(info.Protocol == ClientInfo.PROTOCOL_HTTPS) return new WssClientConnection(info);
			// Reached for any protocol value other than the four constants, including 0.
			throw new ConnectionException("Bad Connection in Protocol : "+info.Protocol);
		}
	}
}
