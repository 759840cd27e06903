namespace com.dalreTia.event_c
{
	/// <summary>
	/// Callback contract whose single method receives a Message object.
	/// </summary>
	public interface IMessageListener
	{
		void  onMessage(com.dalreTia.message.Message msg);
	}
}
