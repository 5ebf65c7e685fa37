// Stand-in for MiniJSON: the parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		// JSON text to Dictionary<string, object>, List<object>, string, long or double, bool or null;
		// null for text that isn't JSON.
		public static object Deserialize(string json) {
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
			}
			catch (JsonException) {
				return null;
			}
		}

		static object Value(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Value(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement v in e.EnumerateArray()) list.Add(Value(v));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out long n) ? n : (object)e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
