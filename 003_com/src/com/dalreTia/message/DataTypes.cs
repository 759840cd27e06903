namespace com.dalreTia.message
{
	/// <summary>
	/// Field type codes of a message body, as the body codec writes them in a field's flag bits.
	/// </summary>
	public sealed class DataTypes
	{
		public const byte DTPE_INT_MSG_FIELD = MessageRecord.INT;
		public const byte DTPE_LONG_MSG_FIELD = MessageRecord.LONG;
		public const byte DTPE_SHORT_MSG_FIELD = MessageRecord.SHORT;
		public const byte DTPE_FLOAT_MSG_FIELD = MessageRecord.FLOAT;
		public const byte DTPE_DOUBLE_MSG_FIELD = MessageRecord.DOUBLE;
		public const byte DTPE_STRING_MSG_FIELD = MessageRecord.STRING;
		public const byte DTPE_BYTES_MSG_FIELD = MessageRecord.BYTES;
	}

	/// <summary>
	/// Control message types sent on their own; a ping is the one-byte hello frame.
	/// </summary>
	public sealed class MessageType
	{
		public const byte PING = Message.SVC_ID_HELLO;
	}
}
