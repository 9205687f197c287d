// Stand-in for Prime31's JSON helpers (Json.decode, JsonObject, JsonArray, toJson()). Parsing and writing are handed
// to Newtonsoft.Json; values come back the way Prime31's MiniJSON gives them: JsonObject (a Dictionary<string, object>),
// JsonArray (a List<object>), string, long for whole numbers, double for others, bool, null. Not Prime31's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
		// JSON text of the object, so it can be decoded again.
		public override string ToString() { return JsonConvert.SerializeObject(this); }
	}

	public class JsonArray : List<object>
	{
	}

	public static class Json
	{
		// Returns null when the text is not one well-formed JSON value.
		public static object decode(string json)
		{
			JToken token = parse(json);
			return token == null ? null : toValue(token);
		}

		public static T decode<T>(string json)
		{
			JToken token = parse(json);
			if (token == null)
				return default(T);

			object value = toValue(token);
			if (value is T)
				return (T)value;
			if (typeof(T) == typeof(Hashtable) && value is IDictionary)
				return (T)(object)new Hashtable((IDictionary)value);
			try
			{
				return token.ToObject<T>();
			}
			catch (Exception e) when (e is JsonException || e is ArgumentException || e is InvalidCastException)
			{
				return default(T);
			}
		}

		static JToken parse(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					return reader.Read() ? null : token; // trailing content: not one JSON value
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object toValue(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JsonObject();
					foreach (var property in (JObject)token)
						obj[property.Key] = toValue(property.Value);
					return obj;
				case JTokenType.Array:
					var array = new JsonArray();
					foreach (var item in (JArray)token)
						array.Add(toValue(item));
					return array;
				case JTokenType.Integer:
					object number = ((JValue)token).Value;
					return number is long ? number : Convert.ToDouble(number);
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)token).Value);
				case JTokenType.String:
					return (string)token;
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}

	public static class JsonExtensions
	{
		public static string toJson(this IList obj) { return JsonConvert.SerializeObject(obj); }
	}
}
