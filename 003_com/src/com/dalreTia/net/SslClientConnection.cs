/*
 * Connects to the server directly or through a proxy, wraps the socket in a TLS stream
 * authenticated against the configured host name, and hands that stream to the shared reader and
 * writer. connect raises the connecting event, starts the reader, raises the connected event and
 * logs in, in that order. stop and reConnect raise the disconnected event and close the socket.
 * Errors during connect are logged rather than thrown.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using CLog = com.dalreTia.utils.CLog;
using ClientInfo = com.dalreTia.client.ClientInfo;
using AbstractClientConnection = com.dalreTia.net.base_Renamed.AbstractClientConnection;
using System.Net.Security;
using System.Net.Sockets;
using NetworkStream = System.Net.Sockets.NetworkStream;
using XplatSslStream = System.Net.Security.SslStream;
using TcpClient = System.Net.Sockets.TcpClient;
using StreamCertificateValidationCallback = System.Net.Security.RemoteCertificateValidationCallback;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate;
using X509Chain = System.Security.Cryptography.X509Certificates.X509Chain;
namespace com.dalreTia.net
{
	/// <summary> 
	/// ssl 安全套接字连接
	/// </summary> 
	public sealed class SslClientConnection:AbstractClientConnection
	{
private TcpClient m_oTcpClient;
private System.IO.Stream m_oInStream;
private System.IO.Stream m_oOutStream;
private ProxySocket m_oProxySocket;
[MethodImpl(MethodImplOptions.NoInlining)]
public SslClientConnection(com.dalreTia.client.ClientInfo info):base(info)
{
m_oTcpClient = null;
m_oInStream = null;
m_oOutStream = null;
m_oProxySocket = null;
}
[MethodImpl(MethodImplOptions.NoInlining)]
public static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
{
// Accepts the server certificate only when the platform reported no policy errors, so a name
// mismatch or an untrusted chain fails the handshake.
return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
}
///<summary> 
///停止
///</summary> 
[MethodImpl(MethodImplOptions.NoInlining)]
public override void stop()
{
// stop differs from reConnect only in clearing this run flag first.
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
// A failed proxy handshake returns quietly: no exception, no connected flag, and the connecting
// event stays the last one raised.
return ;
}
}

XplatSslStream sslStream = new XplatSslStream(m_oTcpClient.GetStream(), false, ValidateServerCertificate, null);
// Performs the TLS handshake with the host name as the expected server name; a failure throws and
// is logged below.
sslStream.AuthenticateAsClient(m_oClientInfo.AddressHost);
m_oOutStream = sslStream;
m_oInStream = sslStream;

m_socketAddress = ((System.Net.IPEndPoint) m_oTcpClient.Client.LocalEndPoint).ToString();
m_bConnected = true;

//连接领取流对象
m_oReader.setStream(m_oInStream);
m_oWriter.setStream(m_oOutStream);

//开始读线程
m_oReader.work();

//客户端会话连接状态为：成功 1
sendEvent(Connection.CONNECTED);
// Login runs only after the reader thread has started and the connected event has been raised.
login();
}
catch (System.Exception error)
{
CLog.printError(250, 0, RP46sknywlTKWfveRQ.QnftJHN7BIX2q9WyoE.RrwYCds4Rd(2660) + error);
}
}
	}
}
