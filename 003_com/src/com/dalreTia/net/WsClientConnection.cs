/*
 * Opens a WebSocket connection. It sends an HTTP upgrade request over a direct or proxied socket,
 * checks the server's reply for an expected marker, and only then gives the stream to the reader
 * and writer. Unlike the TCP and TLS connections, it switches the writer to masked frames after
 * the handshake, so every later message is sent as a masked WebSocket frame.
 */
using System;
using AbstractClientConnection = com.dalreTia.net.base_Renamed.AbstractClientConnection;
using ClientInfo = com.dalreTia.client.ClientInfo;
using CLog = com.dalreTia.utils.CLog;
using ConnectionException = com.dalreTia.client.ConnectionException;
using SupportClass = com.dalreTia.utils.SupportClass;
using TcpClient = System.Net.Sockets.TcpClient;
using IPEndPoint = System.Net.IPEndPoint;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace com.dalreTia.net
{
	/// <summary> 
	/// WebSocket客户端连接
	/// </summary> 
	public sealed class WsClientConnection:AbstractClientConnection
	{
private TcpClient m_oTcpClient;
private System.IO.Stream m_oInStream;
private System.IO.Stream m_oOutStream;
private System.String m_strHost;
private System.String m_strResource;
private ProxySocket m_oProxySocket;
[MethodImpl(MethodImplOptions.NoInlining)]
public WsClientConnection(ClientInfo info):base(info)
{
m_oTcpClient = null;
m_oInStream = null;
m_oOutStream = null;
m_oProxySocket = null;
// The host is captured at construction; connect throws if it is null or empty.
m_strHost = info.AddressHost;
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
// An empty host throws before the connecting event is raised, unlike later failures, which are
// only logged.
if (m_strHost == null || m_strHost.Length < 1)
{
throw new ConnectionException(RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2888));
}

// 构建web握手数据包
HttpRequest request = new HttpRequest(RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2922), HttpRequest.ACTION_GET);
byte[] writedata = request.getWsContent(m_strHost);

// Only the first Read of up to 512 bytes is checked, so the marker must arrive within that chunk.
byte[] data = new byte[512];
sendEvent(Connection.CONNECTING);

try
{
m_oTcpClient = null;
if (m_oClientInfo.Proxy == null)
{
m_oTcpClient = null;
m_oTcpClient = new System.Net.Sockets.TcpClient(m_oClientInfo.AddressHost, m_oClientInfo.AddressPort);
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
return ;
}
}

m_oOutStream = m_oTcpClient.GetStream();
m_oOutStream.Write(writedata, 0, writedata.Length);
m_oOutStream.Flush();

m_oInStream = m_oTcpClient.GetStream();

//读取ws握手反馈
int len = m_oInStream.Read(data, 0, data.Length);
System.String response = SupportClass.ToString(data);

if (response.IndexOf(RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2944)) == - 1)
{
// A reply without the marker returns without logging and without raising the connected event.
return ;
}

// 连接属性
m_socketAddress = ((System.Net.IPEndPoint) m_oTcpClient.Client.LocalEndPoint).ToString();
m_bConnected = true;

// 连接读写流
m_oReader.setStream(m_oInStream);
m_oWriter.setStream(m_oOutStream);

// 开始读线程
m_oReader.work();

// 设置数据包掩码
m_oWriter.setMask();

// 客户端会话连接状态为：成功 1
sendEvent(Connection.CONNECTED);
login();
}
catch (System.Exception error)
{
CLog.printError(250, 0, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2966) + error);
}
}
	}
}
