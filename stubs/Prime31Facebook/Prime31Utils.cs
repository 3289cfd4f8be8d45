// Stand-in for Prime31's Json and Utils helpers (plug-in not available): Json hands on to MiniJSON, Utils.logObject writes the object to the log as JSON.
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}
	}

	public static class Utils
	{
		private static readonly JsonSerializerOptions logOptions = new JsonSerializerOptions { IncludeFields = true };

		public static void logObject(object obj)
		{
			Debug.Log(JsonSerializer.Serialize(obj, logOptions));
		}
	}
}
