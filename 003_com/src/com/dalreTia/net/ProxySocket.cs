/*
 * Opens a TCP connection to a target host through a SOCKS4, SOCKS5 or HTTP proxy. setProxyInfo
 * must be called first, because it stores the proxy settings and creates the send buffer and the
 * 256-byte receive array that every handshake uses. ConnectThroughProxy then picks a handshake by
 * proxy type. Each handshake opens the socket to the proxy, exchanges request and reply bytes on
 * it, and returns true only when the reply reports success; the caller then takes the socket with
 * getSocket. Failures are logged and returned as false rather than thrown.
 */
using System;
using ProxyInfo = com.dalreTia.client.ProxyInfo;
using TcpClient = System.Net.Sockets.TcpClient;
using IPAddress = System.Net.IPAddress;
using Stream = System.IO.Stream;
using Encoding = System.Text.Encoding;
using CLog = com.dalreTia.utils.CLog;
using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
using BufferByte = com.dalreTia.utils.BufferByte;
using ClientInfo = com.dalreTia.client.ClientInfo;

namespace com.dalreTia.net
{
	/// <summary>
	/// 代理socket
	/// </summary>
	public sealed class ProxySocket
	{
private System.Net.Sockets.TcpClient m_oSocket;
private ProxyInfo m_oProxyInfo;
private BufferByte m_oBuffer;
/// <summary>
/// Each handshake reads a reply into this array with a single Read call and inspects only its first
/// bytes.
/// </summary>
private byte[] m_btReceive;
[MethodImpl(MethodImplOptions.NoInlining)]
public void  setProxyInfo(ProxyInfo proxyInfo)
{
m_oProxyInfo = proxyInfo;
m_oBuffer = new BufferByte();
m_btReceive = new byte[256];
}
[MethodImpl(MethodImplOptions.NoInlining)]
public  TcpClient  getSocket()
{
return m_oSocket;
}
[MethodImpl(MethodImplOptions.NoInlining)]
public  bool  ConnectThroughProxy(System.String hostAddress, int nHostPort)
{
// Clears leftovers from an earlier attempt, since the SOCKS4 request and the SOCKS5 greeting
// append to this buffer without clearing it.
m_oBuffer.clear();
if (ClientInfo.ProxySocks4 == m_oProxyInfo.m_nProxyType)
return ConnectSocks4(hostAddress, nHostPort);
else if (ClientInfo.ProxySocks5 == m_oProxyInfo.m_nProxyType)
return ConnectSocks5(hostAddress, nHostPort);
else if (ClientInfo.ProxyHttp == m_oProxyInfo.m_nProxyType)
return ConnectHttp(hostAddress, nHostPort);
else
return false;
}
[MethodImpl(MethodImplOptions.NoInlining)]
protected internal  byte[]  GetPortBytes(int port)
{
// Splits the port into two big-endian bytes, the order SOCKS requests use; e.g. 8080 gives 31 and
// 144.
byte[] portInBytes = new byte[2];
portInBytes[0] = (byte) (port / 256);
portInBytes[1] = (byte) (port % 256);
return portInBytes;
}
///<summary> 
///Try and connect to the IP address over a SOCKS 5 proxy, 
///with username & password authentication when the proxy asks for it 
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
private bool  ConnectSocks5(System.String hostAddress, int nHostPort)
{
CLog.printInfo("Connecting to " + m_oProxyInfo.m_strProxyHost + ":" + m_oProxyInfo.m_nProxyPort);

try
{
m_oSocket = new TcpClient(System.Convert.ToString(m_oProxyInfo.m_strProxyHost), m_oProxyInfo.m_nProxyPort);
m_oSocket.ReceiveTimeout = 600000;

System.IO.Stream stream = m_oSocket.GetStream();
//hello message 
m_oBuffer.putByte((byte)5);
// After version byte 5, the greeting offers two methods: 0 for no authentication and 2 for
// username/password.
m_oBuffer.putByte((byte)2);
m_oBuffer.putByte((byte)0);
m_oBuffer.putByte((byte)2);
byte[] buffer = m_oBuffer.convertBytes();
stream.Write(buffer, 0, buffer.Length);
stream.Flush();
int bytes = m_oSocket.GetStream().Read(m_btReceive, 0, m_btReceive.Length);

// Accepts the reply only with version 5 and one of the two offered methods; any other choice ends
// the attempt.
if (5 != m_btReceive[0] || (0 != m_btReceive[1] && 2 != m_btReceive[1]))
{
CLog.printInfo("---- Socket Proxy Failed Authenticate ----");
return false;
}

if (2 == m_btReceive[1])
{
m_oBuffer.clear();
// Username/password sub-negotiation: version 1, then each field preceded by its length cast to one
// byte, so each field must be at most 255 bytes.
m_oBuffer.putByte((byte)1);
byte[] username = System.Text.Encoding.Default.GetBytes(m_oProxyInfo.m_sProxyUsername);
m_oBuffer.putByte((byte) username.Length);
m_oBuffer.put(username);
byte[] password = System.Text.Encoding.Default.GetBytes(m_oProxyInfo.m_sProxyPassword);
m_oBuffer.putByte((byte) password.Length);
m_oBuffer.put(password);
buffer = m_oBuffer.convertBytes();
stream.Write(buffer, 0, buffer.Length);
stream.Flush();
bytes = m_oSocket.GetStream().Read(m_btReceive, 0, m_btReceive.Length);
// Status 0 in the second byte means the proxy accepted the credentials.
if (1 != m_btReceive[0] || 0 != m_btReceive[1])
{
CLog.printInfo("---- Socket Proxy Failed Authenticate ----");
return false;
}
}

//send request details
m_oBuffer.clear();
m_oBuffer.putByte((byte)5);
m_oBuffer.putByte((byte)1);
// Connect request: version 5, command 1 (connect), reserved 0, followed below by address type 1
// for IPv4.
m_oBuffer.putByte((byte)0);

//IPv4 address
System.Net.IPAddress hostIP = System.Net.IPAddress.Parse(hostAddress);
m_oBuffer.putByte((byte)1);
// Parse accepts only a literal address, not a host name; a parse failure throws and ends in the
// catch below, returning false.
m_oBuffer.put(hostIP.GetAddressBytes());

//Add the port number to connect to 
byte[] portInBytes = GetPortBytes(nHostPort);
m_oBuffer.put(portInBytes);
buffer = m_oBuffer.convertBytes();
stream.Write(buffer, 0, buffer.Length);
stream.Flush();
bytes = m_oSocket.GetStream().Read(m_btReceive, 0, m_btReceive.Length);

// The second reply byte is the request status; anything but 0 means the proxy refused the
// connection.
if (5 != m_btReceive[0] || 0 != m_btReceive[1])
{
CLog.printInfo("---- Socket Proxy Failed Authenticate ----");
return false;
}

return true;
}
catch (System.Exception error)
{
System.Console.WriteLine(error.ToString());
}

// Reached only after an exception was caught above.
CLog.printError(290, 1, "---- Socket Proxy Failed Authenticate ----");
return false;
}


///<summary> 
///Try and connect to a HTTP Proxy using the connect verb 
///with optional basic authentication 
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
private bool  ConnectHttp(System.String hostAddress, int nHostPort)
{
CLog.printInfo("Connecting to " + m_oProxyInfo.m_strProxyHost + ":" + m_oProxyInfo.m_nProxyPort);

try
{
m_oSocket = new TcpClient(System.Convert.ToString(m_oProxyInfo.m_strProxyHost), m_oProxyInfo.m_nProxyPort);
m_oSocket.ReceiveTimeout = 600000;

System.String proxyCmd;
// Basic credentials are added only when both the username and the password are set.
if (m_oProxyInfo.m_sProxyUsername == null || m_oProxyInfo.m_sProxyPassword == null)
{
proxyCmd = System.String.Format("CONNECT {0}:{1} HTTP/1.1\r\nHost: {2}\r\n\r\n", hostAddress, nHostPort, hostAddress);
}
else
{
//Authentication Base64
System.String credentials = m_oProxyInfo.m_sProxyUsername + ":" + m_oProxyInfo.m_sProxyPassword;
byte[] toEncodeAsBytes = System.Text.Encoding.Default.GetBytes(credentials);
System.String encodedCredentials = System.Convert.ToBase64String(toEncodeAsBytes);
proxyCmd = System.String.Format("CONNECT {0}:{1} HTTP/1.1\r\nHost: {2}\r\nProxy-Authorization: Basic {3}\r\n\r\n", new System.Object[]{hostAddress, nHostPort, hostAddress, encodedCredentials});
}


Stream stream = m_oSocket.GetStream();
byte[] requestBytes = System.Text.Encoding.Default.GetBytes(proxyCmd);
stream.Write(requestBytes, 0, requestBytes.Length);
stream.Flush();

int bytes = m_oSocket.GetStream().Read(m_btReceive, 0, m_btReceive.Length);

System.String response = System.Text.Encoding.ASCII.GetString(m_btReceive, 0, bytes);
// 判断是否连接成功
if (response.IndexOf("200") > - 1)
{
return true;
}
CLog.printError(290, 1, response);


return false;
}
catch (System.Exception error)
{
System.Console.WriteLine(error.ToString());
}

CLog.printError(290, 1, "Ping Response");

return false;
}

///<summary> 
///Try and connect to a SOCKS 4 proxy 
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
private bool  ConnectSocks4(System.String hostAddress, int nHostPort)
{
CLog.printInfo("Connecting to " + m_oProxyInfo.m_strProxyHost + ":" + m_oProxyInfo.m_nProxyPort);
try
{
m_oSocket = new TcpClient(System.Convert.ToString(m_oProxyInfo.m_strProxyHost), m_oProxyInfo.m_nProxyPort);
m_oSocket.ReceiveTimeout = 600000;
// SOCKS4 connect request: version 4, command 1, then the port and the four address bytes.
m_oBuffer.putByte((byte)4);
m_oBuffer.putByte((byte)1);

//Add the port number to connect to 
byte[] portBytes = GetPortBytes(nHostPort);
m_oBuffer.put(portBytes);

//Add the address 
System.Net.IPAddress hostIP = System.Net.IPAddress.Parse(hostAddress);
m_oBuffer.put(hostIP.GetAddressBytes());

byte[] data = m_oBuffer.convertBytes();
//Add the username 
byte[] messageBytes = new byte[data.Length + 1];
System.Array.Copy(data, 0, messageBytes, 0, data.Length);
messageBytes[data.Length] = 0;

Stream stream = m_oSocket.GetStream();
stream.Write(messageBytes, 0, messageBytes.Length);
stream.Flush();

int bytes = m_oSocket.GetStream().Read(m_btReceive, 0, m_btReceive.Length);

// Accepted only when the first byte is 0 and the second is 90, the SOCKS4 code for a granted
// request.
if (0 != m_btReceive[0] || 90 != m_btReceive[1])
{
CLog.printInfo("Authenticate failed");
return false;
}


return true;
}
catch (System.Exception error)
{
System.Console.WriteLine(error.ToString());
}

CLog.printError(290, 1, "Authenticate failed");
return false;
}
[MethodImpl(MethodImplOptions.NoInlining)]
public ProxySocket()
{
m_oSocket = null;
m_oBuffer = null;
m_btReceive = null;
}
	}
}
