// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: the message
// helper that turns objects into JSON text and back, through Newtonsoft.Json. Dictionary models
// (the FIX messages are Dictionary<string,object> subclasses) come back with nested objects as
// Dictionary<string,object> and arrays (repeating groups) as IList of them; where the model
// declares a property of that name typed as such a dictionary or a List of them (a group such as
// NoMDEntries), the value is read as that type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ats.Foundation.Message.Serializer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ats.Foundation.Message
{
	public static class MsgHelper
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			Converters = { new PlainDictionaryConverter() }
		};

		public static string Serializer<T>(T obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T Deserialize<T>(string text)
		{
			return JsonConvert.DeserializeObject<T>(text, settings);
		}

		public static T Deserialize<T>(string text, MsgSerializerType type)
		{
			return Deserialize<T>(text);
		}

		/// <summary>Reads JSON into a Dictionary&lt;string,object&gt; (or a subclass) with plain values.</summary>
		private class PlainDictionaryConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType)
			{
				return typeof(Dictionary<string, object>).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
				{
					return null;
				}
				var target = (Dictionary<string, object>)(existingValue ?? Activator.CreateInstance(objectType));
				foreach (var p in JObject.Load(reader).Properties())
				{
					Type typed = TypedValue(objectType, p.Name);
					target[p.Name] = typed != null && p.Value.Type != JTokenType.Null ? p.Value.ToObject(typed, serializer) : ToPlain(p.Value);
				}
				return target;
			}

			/// <summary>The type of the model's property of that name when it is a dictionary model or a List of them.</summary>
			private static Type TypedValue(Type model, string name)
			{
				PropertyInfo prop = Array.Find(model.GetProperties(BindingFlags.Public | BindingFlags.Instance), x => x.Name == name);
				if (prop == null)
				{
					return null;
				}
				Type t = prop.PropertyType;
				Type item = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
				return typeof(Dictionary<string, object>).IsAssignableFrom(item) ? t : null;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}

			private static object ToPlain(JToken token)
			{
				switch (token.Type)
				{
					case JTokenType.Object:
						var dic = new Dictionary<string, object>();
						foreach (var p in ((JObject)token).Properties())
						{
							dic[p.Name] = ToPlain(p.Value);
						}
						return dic;
					case JTokenType.Array:
						IList list = new ArrayList();
						foreach (var item in token)
						{
							list.Add(ToPlain(item));
						}
						return list;
					default:
						return ((JValue)token).Value;
				}
			}
		}
	}
}
