// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: the message
// envelope (header with result code, source, exception text and send time; typed body).
namespace Ats.Foundation.Message
{
	public class AtsMsgHeader
	{
		public string Code { get; set; }
		public string Source { get; set; }
		public string Exception { get; set; }
		public string SendTime { get; set; }
	}

	public class AtsMsg<T>
	{
		public AtsMsgHeader Header { get; set; }
		public T Body { get; set; }
	}

	public static class AtsMsgHelper
	{
		public static AtsMsg<T> CreateAtsMessage<T>()
		{
			return new AtsMsg<T> { Header = new AtsMsgHeader() };
		}
	}
}

namespace Ats.Foundation.Message.Serializer
{
	public enum MsgSerializerType
	{
		NewtonsoftJson,
		JSON,
		Json
	}
}
