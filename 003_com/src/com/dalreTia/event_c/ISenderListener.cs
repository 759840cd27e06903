namespace com.dalreTia.event_c
{
	/// <summary>
	/// Reports whether a sent message got through, keyed by the message ID it was sent with.
	/// </summary>
	public interface ISenderListener
	{
		/// <summary> message send success</summary>
		void  onMessageSuccess(long lMessageID);

		/// <summary> message send failure</summary>
		void  onMessageFault(long lMessageID);
	}
}
