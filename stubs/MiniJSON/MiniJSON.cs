// Stand-in for MiniJSON (Calvin Rien's Json.Serialize / Json.Deserialize), handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		// Objects come back as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			JToken t;
			try
			{
				t = JToken.Parse(json);
			}
			catch (JsonReaderException)
			{
				return null;
			}
			return FromToken(t);
		}

		private static object FromToken(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)t).Properties()) d[p.Name] = FromToken(p.Value);
					return d;
				case JTokenType.Array:
					List<object> l = new List<object>();
					foreach (JToken c in (JArray)t) l.Add(FromToken(c));
					return l;
				case JTokenType.Integer: return Convert.ToInt64(((JValue)t).Value, CultureInfo.InvariantCulture);
				case JTokenType.Float: return t.Value<double>();
				case JTokenType.Boolean: return t.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				// ISO-style date strings arrive here as Date tokens and come back in ToString's
				// format, whereas MiniJSON keeps the text as written.
				default: return t.ToString();
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.None);
		}
	}
}
