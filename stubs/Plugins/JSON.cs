/*
 * Stand-in for the JSON class (Procurios.Public.JSON), written from what the scripts in src/ call:
 * JsonDecode gives Hashtable, ArrayList, double, string, bool or null, and JsonEncode writes them
 * back, both through Newtonsoft.Json.
 */
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Procurios.Public
{
	public static class JSON
	{
		public static object JsonDecode(string json) { return Convert(JToken.Parse(json)); }

		public static string JsonEncode(object value) { return JsonConvert.SerializeObject(value); }

		static object Convert(JToken token)
		{
			switch (token.Type) {
			case JTokenType.Object:
				var table = new Hashtable();
				foreach (var p in ((JObject)token).Properties())
					table[p.Name] = Convert(p.Value);
				return table;
			case JTokenType.Array:
				return new ArrayList(token.Select(Convert).ToList());
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
