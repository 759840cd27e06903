namespace com.dalreTia.event_c
{
	/// <summary>
	/// Callback passed to IClientConnection.checkServerAlive; its one method takes no arguments.
	/// </summary>
	public interface IServerAliveListener
	{
		void  onServerAlive();
	}
}
