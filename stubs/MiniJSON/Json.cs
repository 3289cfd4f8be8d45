// Stand-in for the MiniJSON library (not available): Deserialize/Serialize handed on to System.Text.Json, with the object shapes the callers cast to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers
		// double; text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
						return n;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// Dictionaries (keys as their text), lists, strings, bools and numbers as JSON; anything else
		// (enums, dates...) as its text.
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null)
				w.WriteNullValue();
			else if (value is string)
				w.WriteStringValue((string)value);
			else if (value is bool)
				w.WriteBooleanValue((bool)value);
			else if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (value is IList)
			{
				w.WriteStartArray();
				foreach (object item in (IList)value)
					Write(w, item);
				w.WriteEndArray();
			}
			else if (value is float)
				w.WriteNumberValue((float)value);
			else if (value is double)
				w.WriteNumberValue((double)value);
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
				w.WriteNumberValue(Convert.ToInt64(value));
			else
				w.WriteStringValue(value.ToString());
		}
	}
}
