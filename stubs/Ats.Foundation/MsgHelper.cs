// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: the message
// helper that turns objects into JSON text and back, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace Ats.Foundation.Message
{
	public static class MsgHelper
	{
		public static string Serializer<T>(T obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T Deserialize<T>(string text)
		{
			return JsonConvert.DeserializeObject<T>(text);
		}
	}
}
