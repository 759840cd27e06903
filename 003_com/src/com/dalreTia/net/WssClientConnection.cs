/*
 * Opens a TLS connection to the configured host, either directly or through a proxy, sends a
 * WebSocket upgrade request and looks for "101 Switching Protocols" in the first reply chunk. Once
 * that reply is found, it hands the TLS stream to the shared reader and writer, raises CONNECTED
 * and starts login. A missing host throws, while a failed proxy connect or a missing 101 reply
 * returns quietly with the connection still marked down, so the base class loop retries. stop and
 * reConnect both raise DISCONNECTED and close the socket, and stop also clears the run flag so
 * that loop ends.
 */
using Ats.Foundation;
using com.dalreTia.client;
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using com.dalreTia.utils;

namespace com.dalreTia.net
{
	using AbstractClientConnection = com.dalreTia.net.base_Renamed.AbstractClientConnection;

	public sealed class WssClientConnection : AbstractClientConnection
	{
		/// <summary>
		/// Replaced on each connect and set to null by reConnect after closing.
		/// </summary>
		private TcpClient socket = null;
		private Stream ins = null;
		private Stream outs = null;
		private String m_strServer;
		/// <summary>
		/// Created on the first connect that uses a proxy and reused by later connects.
		/// </summary>
		private ProxySocket proxySocket = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WssClientConnection(ClientInfo info) : base(info)
		{
			// The host is copied once here, and connect checks this copy and builds the upgrade
			// request from it. A later setClientInfo changes the host used for the socket and the
			// TLS name but not this copy.
			m_strServer = info.AddressHost;
		}

		////////////////////////////
		/// <summary> validate server certificate.
		/// </summary>
		/// <param name="sender">
		/// </param>
		/// <param name="certificate">
		/// </param>
		/// <param name="chain">
		/// </param>
		/// <param name="sslPolicyErrors">
		/// </param>
		/// <returns> true if the certificate is accepted
		/// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ValidateServerCertificate(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// The certificate is accepted only when the platform found no name, chain or
			// availability problem. Any other value makes AuthenticateAsClient throw, and connect
			// logs that exception.
			return sslPolicyErrors == SslPolicyErrors.None;
		}
		
		/* Override */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void  stop()
		{
            // The run flag is cleared before reConnect so the base class loop leaves on its next
            // check instead of calling connect again.
            m_bHasRun = false;
            reConnect();
		}

		/* Override */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void  reConnect()
		{
			try
			{
				// The event is raised before the socket is closed, so the reader and writer are
				// marked closed and listeners are told first. sendEvent drops it if DISCONNECTED
				// was already the last event.
				sendEvent(Connection.DISCONNECTED);
				
				if (socket != null)
				{
					// Any exception from closing is swallowed, so reConnect never throws.
					socket.Close();
					socket = null;
				}
			}
			catch (System.Exception)
			{
			}
			
		}


		/* Override */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void  connect()
		{
			// This is thrown before the try block, so it escapes connect and the run loop in the
			// base class catches it.
			if (m_strServer == null || m_strServer.Length < 1)
				throw new ConnectionException("No MQserver IP"); 
			   

			HttpRequest hr = new HttpRequest("websocket", HttpRequest.ACTION_GET);
			byte[] wsContent = hr.getWsContent(m_strServer);
			// Only what a single Read returns, at most 512 bytes, is examined for the upgrade
			// status.
			byte[] recvHeader = new byte[512];
			
			sendEvent(Connection.CONNECTING);
			try
			{
				socket = null;
				if (m_oClientInfo.Proxy == null)
				{
					socket = null;
					// The 600000 ms receive timeout is set only on a direct socket, not on one
					// taken from the proxy.
					socket = new TcpClient(m_oClientInfo.AddressHost, m_oClientInfo.AddressPort);
					socket.ReceiveTimeout = 600000; // 600 seconds
				}
				else
				{
					if (proxySocket == null)
					{
						proxySocket = new ProxySocket();
						proxySocket.setProxyInfo(m_oClientInfo.Proxy);
					}
					if (proxySocket.ConnectThroughProxy(m_oClientInfo.AddressHost, m_oClientInfo.AddressPort))
					{
						socket = proxySocket.getSocket();
					}
					else
					{
						// A failed proxy connect leaves the connection marked down, so the run
						// loop sleeps and calls connect again.
						return;
					}
				}
			  
				// The SslStream wraps the socket's stream and, because leaveInnerStreamOpen is
				// false, closes that stream when it is closed itself.
				SslStream sslStream = new SslStream(socket.GetStream(), false, new RemoteCertificateValidationCallback(WssClientConnection.ValidateServerCertificate), null);
				
				// The host name given here is the one the certificate is checked against.
				sslStream.AuthenticateAsClient(m_oClientInfo.AddressHost); 
				
				
				// One SslStream serves as both the output and the input stream.
				outs = sslStream;
				outs.Write(wsContent, 0, wsContent.Length);
				outs.Flush();
				
				ins = sslStream; 
				
				ins.Read(recvHeader, 0, recvHeader.Length);
				
				String strWsHeader = SupportClass.ToString(recvHeader);

				// Without a 101 status the method returns with m_bConnected still false, and the
				// run loop retries after its wait.
				if (strWsHeader.IndexOf("101 Switching Protocols") == -1)
				{
				  return;
				}
		
				// The streams are given to the reader and writer before work() and setMask() run.
				// CONNECTED is raised before login(), so listeners see it before the LOGINING
				// event that login raises.
				m_socketAddress = socket.Client.LocalEndPoint.ToString(); 				
				m_bConnected = true; 
				m_oReader.setStream(ins); 
				m_oWriter.setStream(outs);
			
				m_oReader.work(); 
				m_oWriter.setMask(); 
				sendEvent(Connection.CONNECTED);
				login();
			}
			catch (System.Exception e)
			{
                // Any failure after CONNECTING is only logged, with m_bConnected left false, so
                // the run loop retries.
                CLog.printError(250, 0, "connect error:" + e);
			}
		}
	}
}
