/*
 * Describes a client connection to a server. Read/write properties hold identity and server
 * details. Connection state is read-only. Sessions come from createSession. Listeners for events,
 * send results and traffic are registered in add/remove pairs, and start, stop and close drive the
 * connection's life.
 */
using com.dalreTia.client;
using com.dalreTia.event_c;
using Brivalin.MQIII;

namespace com.dalreTia.client
{
    public interface IClientConnection
    {
        int ConnectionID
        {
            get; set;
        }

        string LoginTime
        {
            get; set;
        }

        string ServerVersion
        {
            get; set;
        }

        string MQServer
        {
            get; set;
        }

        /// <summary>
        /// Write-only, like ReconnectMode: callers can set these values but cannot read them back
        /// through this interface.
        /// </summary>
        int PingInterval
        {
            set;
        }

        string ClientID
        {
            get; set;
        }

        int ReconnectMode
        {
            set;
        }

        /// <summary>
        /// Read-only, like Connected and SocketAddress, so callers observe these values but never
        /// assign them here.
        /// </summary>
        int EventCode
        {
            get;
        }

        bool Connected
        {
            get;
        }

        string SocketAddress
        {
            get;
        }

        IClientSession createSession();

        void setClientInfo(ClientInfo info);

        /// <summary>
        /// Takes the server-alive callback whose one method has no arguments.
        /// </summary>
        void checkServerAlive(com.dalreTia.event_c.IServerAliveListener oListener);

        void addEventListener(IEventListener listener);
        void removeEventListener(IEventListener listener);

        void addSenderListener(ISenderListener listener);
        void removeSenderListener(ISenderListener listener);

        void addTrafficListener(ITrafficListener listener);
        void removeTrafficListener(ITrafficListener listener);

        void start();

        void stop();

        void close();

        void setLoginListener(IMessageListener msgListener);

        void setRetryConnect(int retryTimes, long waitTime);

        void sendEvent(int nCode);

        void getServerPingResult();
    }
}
