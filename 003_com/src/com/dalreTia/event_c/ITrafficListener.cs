namespace com.dalreTia.event_c
{
	/// <summary>
	/// Receives the size of each message sent or received, so callers can total the traffic.
	/// </summary>
	public interface ITrafficListener
	{
		/// <summary> 
		/// add send message length
		/// </summary>
		void  onSend(int lSize);

		/// <summary> 
		/// add receive message length
		/// </summary>
		void  onReceive(int lSize);
	}
}
