using System.Collections.Generic;
using com.dalreTia.event_c;
using com.dalreTia.message;

namespace com.dalreTia.client
{
    /// <summary>
    /// Describes a session opened from a connection. It creates temporary destinations and
    /// requestors, subscribes listeners to lists of destination names and sends messages.
    /// </summary>
    public interface IClientSession
    {
        int SessionID
        {
            get;
        }

        string createTemporaryDestination(string str);

        MessageRequestor createRequest();

        void subscribe(List<string> destinationList, IMessageListener listener);

        void unSubscribe(List<string> destinationList, IMessageListener listener);

        /// <summary>
        /// Overload of subscribe that also takes a server ID and signal ID and returns an int,
        /// unlike the void form above.
        /// </summary>
        int subscribe(List<string> destinationList, string svrID, string signalID, IMessageListener listener);
    
        int sendRqeust(Message msg, MessageRequestor request);

        void setReconnectMode(int nMode);

        int send(IMessage msg);

        void listenerAdded(string desc, IMessageListener listener);

        void listenerRemove(string desc, IMessageListener listener);
    }
}
