/*
 * Plain TCP variant of the client connection. It opens a socket directly or through a proxy and
 * gives the socket's network stream to the reader and writer with no encryption or extra framing,
 * then starts reading and logs in. stop and reConnect share the same close path, and stop also
 * clears the run flag.
 */
using System.Runtime.CompilerServices;
using AbstractClientConnection = com.dalreTia.net.base_Renamed.AbstractClientConnection;
using TcpClient = System.Net.Sockets.TcpClient;
using System;
using System.IO;
using System.Net.Sockets;
using ClientInfo = com.dalreTia.client.ClientInfo;
using CLog = com.dalreTia.utils.CLog;

namespace com.dalreTia.net
{
	/// <summary> 
	/// tcp连接
	/// </summary> 
	public sealed class TcpClientConnection:AbstractClientConnection
	{
private TcpClient m_oTcpClient;
private System.IO.Stream m_oInStream;
private System.IO.Stream m_oOutStream;
private ProxySocket m_oProxySocket;
[MethodImpl(MethodImplOptions.NoInlining)]
public TcpClientConnection(com.dalreTia.client.ClientInfo info):base(info)
{
m_oTcpClient = null;
m_oInStream = null;
m_oOutStream = null;
m_oProxySocket = null;
}
///<summary> 
///停止
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
public override void stop()
{
m_bHasRun = false;
reConnect();
}
///<summary> 
///重新连接
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
public override void  reConnect()
{
try
{
//客户端会话连接状态为：断线 2
sendEvent(Connection.DISCONNECTED);

if (m_oTcpClient != null)
{
//关闭连接，进行重新连接
m_oTcpClient.Close();
m_oTcpClient = null;
}
}
catch (System.Exception)
{
}
}
///<summary> 
///连接
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
public override void  connect()
{
sendEvent(Connection.CONNECTING);
try
{
if (m_oClientInfo.Proxy == null)
{
m_oTcpClient = null;
m_oTcpClient = new System.Net.Sockets.TcpClient(m_oClientInfo.AddressHost, m_oClientInfo.AddressPort);
// Reads block for up to 600000 ms, ten minutes, before timing out.
m_oTcpClient.ReceiveTimeout = 600000;
}
else
{
if (m_oProxySocket == null)
{
m_oProxySocket = new ProxySocket();
m_oProxySocket.setProxyInfo(m_oClientInfo.Proxy);
}
bool proxyConnected = m_oProxySocket.ConnectThroughProxy(m_oClientInfo.AddressHost, m_oClientInfo.AddressPort);
if (proxyConnected)
{
m_oTcpClient = m_oProxySocket.getSocket();
}
else
{
// If the proxy handshake fails, connect returns without an error and without raising the connected
// event.
return ;
}
}

m_oOutStream = m_oTcpClient.GetStream();
// Input and output both come from the same socket.
m_oInStream = m_oTcpClient.GetStream();

m_socketAddress = ((System.Net.IPEndPoint) m_oTcpClient.Client.LocalEndPoint).ToString();
m_bConnected = true;

//连接领取流对象
m_oReader.setStream(m_oInStream);
m_oWriter.setStream(m_oOutStream);

//开始读线程
m_oReader.work();

//客户端会话连接状态为：成功 1
sendEvent(Connection.CONNECTED);
login();
}
catch (System.Exception error)
{
// Any failure after the connecting event, such as a refused socket, is only logged, and the
// connected event is not raised.
CLog.printError(250, 0, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2726) + error);
}
}
	}
}
