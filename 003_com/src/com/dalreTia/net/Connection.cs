using com.dalreTia.event_c;

namespace com.dalreTia.net
{
	/// <summary>
	/// Connection event codes (the IEventListener codes a connection raises) and reconnect modes.
	/// CLOSED is the login-success event, the one that makes the session usable.
	/// </summary>
	public sealed class Connection
	{
		public const int CONNECTING = IEventListener.CONNECTION_CONNECTING;
		public const int CONNECTED = IEventListener.CONNECTION_CONNECTED;
		public const int DISCONNECTED = IEventListener.CONNECTION_CLOSED;
		public const int RETRY = IEventListener.CONNECTION_RECONNECT;
		public const int LOGINING = IEventListener.CONNECTION_LOGINING;
		public const int CLOSED = IEventListener.CONNECTION_LOGIN_SUCCESS;

		public const int CONNECTION_RECONNECT_MODE_NONE = 0;
	}
}
