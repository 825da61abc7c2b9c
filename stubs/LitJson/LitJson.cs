// Stand-in for LitJson (JsonData, JsonMapper): a small JSON tree handed on to Newtonsoft.Json for text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	public class JsonException : Exception
	{
		public JsonException(string message) : base(message) { }
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public class JsonData : IEnumerable
	{
		private JsonType type;
		private object value;
		private List<KeyValuePair<string, JsonData>> objectItems;
		private List<JsonData> arrayItems;

		public JsonData() { }
		public JsonData(bool boolean) { SetValue(JsonType.Boolean, boolean); }
		public JsonData(double number) { SetValue(JsonType.Double, number); }
		public JsonData(int number) { SetValue(JsonType.Int, number); }
		public JsonData(long number) { SetValue(JsonType.Long, number); }
		public JsonData(string str) { SetValue(JsonType.String, str); }
		public JsonData(object obj)
		{
			if (obj is bool) SetValue(JsonType.Boolean, obj);
			else if (obj is int) SetValue(JsonType.Int, obj);
			else if (obj is long) SetValue(JsonType.Long, obj);
			else if (obj is double) SetValue(JsonType.Double, obj);
			else if (obj is float) SetValue(JsonType.Double, (double)(float)obj);
			else if (obj is string) SetValue(JsonType.String, obj);
			else if (obj != null) throw new ArgumentException("Unable to wrap the given object with JsonData");
		}

		private void SetValue(JsonType t, object v)
		{
			type = t;
			value = v;
			objectItems = null;
			arrayItems = null;
		}

		public bool IsArray { get { return type == JsonType.Array; } }
		public bool IsObject { get { return type == JsonType.Object; } }
		public bool IsString { get { return type == JsonType.String; } }
		public bool IsInt { get { return type == JsonType.Int; } }
		public bool IsLong { get { return type == JsonType.Long; } }
		public bool IsDouble { get { return type == JsonType.Double; } }
		public bool IsBoolean { get { return type == JsonType.Boolean; } }

		public JsonType GetJsonType() { return type; }
		public void SetJsonType(JsonType t)
		{
			if (t == type) return;
			type = t;
			value = null;
			objectItems = t == JsonType.Object ? new List<KeyValuePair<string, JsonData>>() : null;
			arrayItems = t == JsonType.Array ? new List<JsonData>() : null;
		}

		private void EnsureObject()
		{
			if (type == JsonType.Object) return;
			if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			SetJsonType(JsonType.Object);
		}
		private void EnsureArray()
		{
			if (type == JsonType.Array) return;
			if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
			SetJsonType(JsonType.Array);
		}

		private int IndexOfKey(string key)
		{
			for (int i = 0; i < objectItems.Count; i++)
			{
				if (objectItems[i].Key == key) return i;
			}
			return -1;
		}

		public int Count
		{
			get
			{
				if (type == JsonType.Object) return objectItems.Count;
				if (type == JsonType.Array) return arrayItems.Count;
				return 0;
			}
		}

		public ICollection<string> Keys
		{
			get
			{
				EnsureObject();
				List<string> keys = new List<string>();
				foreach (KeyValuePair<string, JsonData> kv in objectItems) keys.Add(kv.Key);
				return keys;
			}
		}

		public bool ContainsKey(string key)
		{
			return type == JsonType.Object && IndexOfKey(key) >= 0;
		}

		// A missing key answers null (the game checks `data["x"] != null`).
		public JsonData this[string prop_name]
		{
			get
			{
				EnsureObject();
				int i = IndexOfKey(prop_name);
				return i < 0 ? null : objectItems[i].Value;
			}
			set
			{
				EnsureObject();
				int i = IndexOfKey(prop_name);
				KeyValuePair<string, JsonData> kv = new KeyValuePair<string, JsonData>(prop_name, value);
				if (i < 0) objectItems.Add(kv);
				else objectItems[i] = kv;
			}
		}

		public JsonData this[int index]
		{
			get
			{
				if (type == JsonType.Object) return objectItems[index].Value;
				EnsureArray();
				return arrayItems[index];
			}
			set
			{
				if (type == JsonType.Object)
				{
					objectItems[index] = new KeyValuePair<string, JsonData>(objectItems[index].Key, value);
					return;
				}
				EnsureArray();
				arrayItems[index] = value;
			}
		}

		public int Add(object v)
		{
			EnsureArray();
			JsonData d = v as JsonData;
			if (d == null && v != null) d = new JsonData(v);
			arrayItems.Add(d);
			return arrayItems.Count - 1;
		}

		public bool Remove(object obj)
		{
			if (type == JsonType.Object && obj is string)
			{
				int i = IndexOfKey((string)obj);
				if (i < 0) return false;
				objectItems.RemoveAt(i);
				return true;
			}
			if (type == JsonType.Array) return arrayItems.Remove(obj as JsonData);
			return false;
		}

		public void Clear()
		{
			if (type == JsonType.Object) objectItems.Clear();
			else if (type == JsonType.Array) arrayItems.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			if (type == JsonType.Array) return arrayItems.ToArray().GetEnumerator();
			if (type == JsonType.Object) return objectItems.ToArray().GetEnumerator();
			return new object[0].GetEnumerator();
		}

		public static implicit operator JsonData(bool data) { return new JsonData(data); }
		public static implicit operator JsonData(double data) { return new JsonData(data); }
		public static implicit operator JsonData(int data) { return new JsonData(data); }
		public static implicit operator JsonData(long data) { return new JsonData(data); }
		public static implicit operator JsonData(string data) { return new JsonData(data); }

		public static explicit operator bool(JsonData data)
		{
			if (data.type == JsonType.Boolean) return (bool)data.value;
			if (data.type == JsonType.String) return bool.Parse((string)data.value);
			return Convert.ToDouble(data.value, CultureInfo.InvariantCulture) != 0.0;
		}
		public static explicit operator double(JsonData data)
		{
			return Convert.ToDouble(data.value, CultureInfo.InvariantCulture);
		}
		public static explicit operator int(JsonData data)
		{
			if (data.type == JsonType.Double) return (int)(double)data.value;
			return Convert.ToInt32(data.value, CultureInfo.InvariantCulture);
		}
		public static explicit operator long(JsonData data)
		{
			if (data.type == JsonType.Double) return (long)(double)data.value;
			return Convert.ToInt64(data.value, CultureInfo.InvariantCulture);
		}
		public static explicit operator string(JsonData data)
		{
			if (data == null) return null;
			if (data.type == JsonType.String) return (string)data.value;
			return data.ToString();
		}

		internal JToken ToJToken()
		{
			switch (type)
			{
				case JsonType.Object:
					JObject o = new JObject();
					foreach (KeyValuePair<string, JsonData> kv in objectItems)
						o[kv.Key] = kv.Value == null ? JValue.CreateNull() : kv.Value.ToJToken();
					return o;
				case JsonType.Array:
					JArray a = new JArray();
					foreach (JsonData d in arrayItems) a.Add(d == null ? JValue.CreateNull() : d.ToJToken());
					return a;
				case JsonType.None:
					return JValue.CreateNull();
				default:
					return new JValue(value);
			}
		}

		internal static JsonData FromJToken(JToken t)
		{
			if (t == null) return null;
			switch (t.Type)
			{
				case JTokenType.Object:
				{
					JsonData d = new JsonData();
					d.SetJsonType(JsonType.Object);
					foreach (JProperty p in ((JObject)t).Properties()) d[p.Name] = FromJToken(p.Value);
					return d;
				}
				case JTokenType.Array:
				{
					JsonData d = new JsonData();
					d.SetJsonType(JsonType.Array);
					foreach (JToken c in (JArray)t) d.arrayItems.Add(FromJToken(c));
					return d;
				}
				case JTokenType.Integer:
				{
					object v = ((JValue)t).Value;
					long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
					if (l >= int.MinValue && l <= int.MaxValue) return new JsonData((int)l);
					return new JsonData(l);
				}
				case JTokenType.Float: return new JsonData(t.Value<double>());
				case JTokenType.Boolean: return new JsonData(t.Value<bool>());
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default: return new JsonData(t.ToString());
			}
		}

		public string ToJson()
		{
			return ToJToken().ToString(Formatting.None);
		}

		public void ToJson(JsonWriter writer)
		{
			ToJToken().WriteTo(writer);
		}

		public override string ToString()
		{
			switch (type)
			{
				case JsonType.String: return (string)value;
				case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
				case JsonType.Int:
				case JsonType.Long:
				case JsonType.Boolean:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
				case JsonType.Object: return "JsonData object";
				case JsonType.Array: return "JsonData array";
				default: return "Uninitialized JsonData";
			}
		}
	}

	public static class JsonMapper
	{
		public static string ToJson(object obj)
		{
			JsonData d = obj as JsonData;
			if (d != null) return d.ToJson();
			return JsonConvert.SerializeObject(obj, Formatting.None);
		}

		public static JsonData ToObject(string json)
		{
			try
			{
				return JsonData.FromJToken(JToken.Parse(json));
			}
			catch (JsonReaderException e)
			{
				throw new JsonException(e.Message, e);
			}
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
