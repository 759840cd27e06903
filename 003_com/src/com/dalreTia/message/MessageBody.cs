/*
 * A message's field body: a MessageRecord with nothing added.
 */
namespace com.dalreTia.message
{
	public sealed class MessageBody : MessageRecord
	{
		public MessageBody() : base()
		{
		}
	}
}
