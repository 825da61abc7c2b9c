// Stand-in for SimpleJSON (Bunny83's JSON parser for Unity): JSONNode tree, JSON.Parse, As* accessors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public enum JSONNodeType
	{
		Array = 1,
		Object = 2,
		String = 3,
		Number = 4,
		NullValue = 5,
		Boolean = 6,
		None = 7,
	}

	public abstract class JSONNode : IEnumerable
	{
		public virtual JSONNodeType Tag { get { return JSONNodeType.None; } }

		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }

		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }

		public virtual bool IsNumber { get { return false; } }
		public virtual bool IsString { get { return false; } }
		public virtual bool IsBoolean { get { return false; } }
		public virtual bool IsNull { get { return false; } }
		public virtual bool IsArray { get { return false; } }
		public virtual bool IsObject { get { return false; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		public IEnumerable<JSONNode> Childs { get { return Children; } }
		public virtual IEnumerable<string> Keys { get { yield break; } }

		public virtual IEnumerator GetEnumerator() { return Children.GetEnumerator(); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			WriteTo(sb);
			return sb.ToString();
		}
		public virtual string ToJSON(int prefix) { return ToString(); }

		internal abstract void WriteTo(StringBuilder sb);

		public virtual int AsInt
		{
			get
			{
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
				if (Value == "true") return 1;
				return 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual long AsLong
		{
			get
			{
				long l;
				if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (long)d;
				return 0L;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual double AsDouble
		{
			get
			{
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
				return 0.0;
			}
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool
		{
			get
			{
				string v = Value;
				if (string.IsNullOrEmpty(v)) return false;
				bool b;
				if (bool.TryParse(v, out b)) return b;
				double d;
				// Numeric text gives true only when it is nonzero, and any other text gives false.
				// SimpleJSON instead returns true for every non-empty Value that bool.TryParse
				// rejects, so "0" and "abc" are true there.
				if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0.0;
				return false;
			}
			set { Value = value ? "true" : "false"; }
		}
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONObject AsObject { get { return this as JSONObject; } }

		public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }
		public static implicit operator JSONNode(int n) { return new JSONData(n); }
		public static implicit operator int(JSONNode d) { return (d == null) ? 0 : d.AsInt; }
		public static implicit operator JSONNode(long n) { return new JSONData(n); }
		public static implicit operator long(JSONNode d) { return (d == null) ? 0L : d.AsLong; }
		public static implicit operator JSONNode(float n) { return new JSONData(n); }
		public static implicit operator float(JSONNode d) { return (d == null) ? 0f : d.AsFloat; }
		public static implicit operator JSONNode(double n) { return new JSONData(n); }
		public static implicit operator double(JSONNode d) { return (d == null) ? 0.0 : d.AsDouble; }
		public static implicit operator JSONNode(bool b) { return new JSONData(b); }
		public static implicit operator bool(JSONNode d) { return (d == null) ? false : d.AsBool; }

		// A missing key (lazy creator) and a JSON null compare equal to null, as in SimpleJSON.
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator || a is JSONNull;
			bool bNull = ReferenceEquals(b, null) || b is JSONLazyCreator || b is JSONNull;
			if (aNull && bNull) return true;
			return false;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static JSONNode Parse(string aJSON)
		{
			return JSONParser.Parse(aJSON);
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override bool IsArray { get { return true; } }

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_List.Count) return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
			set
			{
				if (value == null) value = new JSONNull();
				if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
				else m_List[aIndex] = value;
			}
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set { if (value == null) value = new JSONNull(); m_List.Add(value); }
		}
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null) aItem = new JSONNull();
			m_List.Add(aItem);
		}
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count) return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}
		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}
		public override IEnumerable<JSONNode> Children { get { return m_List.ToArray(); } }
		public override IEnumerator GetEnumerator() { return m_List.ToArray().GetEnumerator(); }
		IEnumerator<JSONNode> IEnumerable<JSONNode>.GetEnumerator() { return ((IEnumerable<JSONNode>)m_List.ToArray()).GetEnumerator(); }

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0) sb.Append(',');
				m_List[i].WriteTo(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		private List<KeyValuePair<string, JSONNode>> m_Items = new List<KeyValuePair<string, JSONNode>>();
		private Dictionary<string, int> m_Index = new Dictionary<string, int>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override bool IsObject { get { return true; } }

		public override JSONNode this[string aKey]
		{
			get
			{
				int i;
				if (aKey != null && m_Index.TryGetValue(aKey, out i)) return m_Items[i].Value;
				return new JSONLazyCreator(this, aKey);
			}
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_Items.Count) return new JSONLazyCreator(this);
				return m_Items[aIndex].Value;
			}
			set
			{
				if (value == null) value = new JSONNull();
				if (aIndex < 0 || aIndex >= m_Items.Count) Add("", value);
				else m_Items[aIndex] = new KeyValuePair<string, JSONNode>(m_Items[aIndex].Key, value);
			}
		}
		public override int Count { get { return m_Items.Count; } }
		public bool HasKey(string aKey) { return aKey != null && m_Index.ContainsKey(aKey); }

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null) aItem = new JSONNull();
			if (aKey == null) aKey = Guid.NewGuid().ToString();
			int i;
			if (m_Index.TryGetValue(aKey, out i))
			{
				m_Items[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
			}
			else
			{
				m_Index[aKey] = m_Items.Count;
				m_Items.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
			}
		}
		public override void Add(JSONNode aItem) { Add(Guid.NewGuid().ToString(), aItem); }

		private void Reindex()
		{
			m_Index.Clear();
			for (int i = 0; i < m_Items.Count; i++) m_Index[m_Items[i].Key] = i;
		}
		public override JSONNode Remove(string aKey)
		{
			int i;
			if (aKey == null || !m_Index.TryGetValue(aKey, out i)) return null;
			JSONNode tmp = m_Items[i].Value;
			m_Items.RemoveAt(i);
			Reindex();
			return tmp;
		}
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Items.Count) return null;
			JSONNode tmp = m_Items[aIndex].Value;
			m_Items.RemoveAt(aIndex);
			Reindex();
			return tmp;
		}
		public override JSONNode Remove(JSONNode aNode)
		{
			for (int i = 0; i < m_Items.Count; i++)
			{
				if (ReferenceEquals(m_Items[i].Value, aNode)) return Remove(i);
			}
			return null;
		}
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				List<JSONNode> l = new List<JSONNode>();
				foreach (KeyValuePair<string, JSONNode> kv in m_Items) l.Add(kv.Value);
				return l;
			}
		}
		public override IEnumerable<string> Keys
		{
			get
			{
				List<string> l = new List<string>();
				foreach (KeyValuePair<string, JSONNode> kv in m_Items) l.Add(kv.Key);
				return l;
			}
		}
		// foreach over an object gives KeyValuePair<string, JSONNode> items, as SimpleJSON's JSONClass does.
		public override IEnumerator GetEnumerator() { return m_Items.ToArray().GetEnumerator(); }
		IEnumerator<KeyValuePair<string, JSONNode>> IEnumerable<KeyValuePair<string, JSONNode>>.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<string, JSONNode>>)m_Items.ToArray()).GetEnumerator();
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < m_Items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, m_Items[i].Key);
				sb.Append(':');
				m_Items[i].Value.WriteTo(sb);
			}
			sb.Append('}');
		}
	}

	// The older SimpleJSON's name of JSONObject.
	public class JSONClass : JSONObject
	{
	}

	// A value: string, number or boolean. Numbers keep their text.
	public class JSONData : JSONNode
	{
		private string m_Data;
		private JSONNodeType m_Tag;

		public JSONData(string aData) { m_Data = aData ?? ""; m_Tag = JSONNodeType.String; }
		public JSONData(int aData) { m_Data = aData.ToString(CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; }
		public JSONData(long aData) { m_Data = aData.ToString(CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; }
		public JSONData(float aData) { m_Data = aData.ToString("R", CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; }
		public JSONData(double aData) { m_Data = aData.ToString("R", CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; }
		public JSONData(bool aData) { m_Data = aData ? "true" : "false"; m_Tag = JSONNodeType.Boolean; }
		internal JSONData(string aData, JSONNodeType aTag) { m_Data = aData; m_Tag = aTag; }

		public override JSONNodeType Tag { get { return m_Tag; } }
		public override bool IsNumber { get { return m_Tag == JSONNodeType.Number; } }
		public override bool IsString { get { return m_Tag == JSONNodeType.String; } }
		public override bool IsBoolean { get { return m_Tag == JSONNodeType.Boolean; } }

		public override string Value
		{
			get { return m_Data; }
			set { m_Data = value ?? ""; m_Tag = JSONNodeType.String; }
		}
		public override int AsInt { get { return base.AsInt; } set { m_Data = value.ToString(CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; } }
		public override long AsLong { get { return base.AsLong; } set { m_Data = value.ToString(CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; } }
		public override float AsFloat { get { return base.AsFloat; } set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; } }
		public override double AsDouble { get { return base.AsDouble; } set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); m_Tag = JSONNodeType.Number; } }
		public override bool AsBool { get { return base.AsBool; } set { m_Data = value ? "true" : "false"; m_Tag = JSONNodeType.Boolean; } }

		internal override void WriteTo(StringBuilder sb)
		{
			if (m_Tag == JSONNodeType.String) WriteString(sb, m_Data);
			else sb.Append(m_Data);
		}
	}

	public class JSONString : JSONData
	{
		public JSONString(string aData) : base(aData) { }
	}

	public class JSONNumber : JSONData
	{
		public JSONNumber(double aData) : base(aData) { }
		public JSONNumber(string aText) : base(aText, JSONNodeType.Number) { }
	}

	public class JSONBool : JSONData
	{
		public JSONBool(bool aData) : base(aData) { }
	}

	// JSON null: Value is "", compares equal to null.
	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
		public override bool IsNull { get { return true; } }
		internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
	}

	// What a missing key or index returns: Value "", compares equal to null; setting into it adds it to its parent.
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;

		public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; m_Key = null; }
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

		private void Set(JSONNode aVal)
		{
			if (m_Node == null) return;
			if (m_Key == null) m_Node.Add(aVal);
			else m_Node.Add(m_Key, aVal);
			m_Node = null;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { JSONArray tmp = new JSONArray(); tmp.Add(value); Set(tmp); }
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { JSONObject tmp = new JSONObject(); tmp.Add(aKey, value); Set(tmp); }
		}
		public override void Add(JSONNode aItem) { JSONArray tmp = new JSONArray(); tmp.Add(aItem); Set(tmp); }
		public override void Add(string aKey, JSONNode aItem) { JSONObject tmp = new JSONObject(); tmp.Add(aKey, aItem); Set(tmp); }

		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }
		public override int AsInt { get { return 0; } set { Set(new JSONData(value)); } }
		public override long AsLong { get { return 0L; } set { Set(new JSONData(value)); } }
		public override float AsFloat { get { return 0f; } set { Set(new JSONData(value)); } }
		public override double AsDouble { get { return 0.0; } set { Set(new JSONData(value)); } }
		public override bool AsBool { get { return false; } set { Set(new JSONData(value)); } }

		public override string ToString() { return ""; }
		internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
	}

	internal class JSONParser
	{
		private string s;
		private int p;

		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null) return null;
			JSONParser parser = new JSONParser();
			parser.s = aJSON;
			parser.p = 0;
			parser.SkipWs();
			if (parser.p >= parser.s.Length) return null;
			JSONNode n = parser.ReadValue();
			parser.SkipWs();
			if (parser.p < parser.s.Length) throw new Exception("JSON Parse: unexpected text at " + parser.p);
			return n;
		}

		private void SkipWs()
		{
			while (p < s.Length)
			{
				char c = s[p];
				if (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\uFEFF') p++;
				else if (c == '/' && p + 1 < s.Length && s[p + 1] == '/')
				{
					while (p < s.Length && s[p] != '\n') p++;
				}
				else if (c == '/' && p + 1 < s.Length && s[p + 1] == '*')
				{
					int e = s.IndexOf("*/", p + 2, StringComparison.Ordinal);
					p = e < 0 ? s.Length : e + 2;
				}
				else break;
			}
		}

		private Exception Error(string what) { return new Exception("JSON Parse: " + what + " at " + p); }

		private JSONNode ReadValue()
		{
			SkipWs();
			if (p >= s.Length) throw Error("unexpected end");
			char c = s[p];
			if (c == '{') return ReadObject();
			if (c == '[') return ReadArray();
			if (c == '"' || c == '\'') return new JSONData(ReadString());
			int start = p;
			while (p < s.Length && ",:]}".IndexOf(s[p]) < 0 && !char.IsWhiteSpace(s[p])) p++;
			string tok = s.Substring(start, p - start);
			if (tok.Length == 0) throw Error("unexpected '" + c + "'");
			if (tok == "null") return new JSONNull();
			if (tok == "true" || tok == "false") return new JSONData(tok, JSONNodeType.Boolean);
			double d;
			if (double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new JSONData(tok, JSONNodeType.Number);
			return new JSONData(tok);
		}

		private JSONNode ReadObject()
		{
			JSONObject o = new JSONObject();
			p++;
			SkipWs();
			if (p < s.Length && s[p] == '}') { p++; return o; }
			while (true)
			{
				SkipWs();
				if (p >= s.Length) throw Error("unterminated object");
				string key;
				if (s[p] == '"' || s[p] == '\'') key = ReadString();
				else
				{
					int start = p;
					while (p < s.Length && s[p] != ':' && !char.IsWhiteSpace(s[p])) p++;
					key = s.Substring(start, p - start);
				}
				SkipWs();
				if (p >= s.Length || s[p] != ':') throw Error("':' expected");
				p++;
				JSONNode v = ReadValue();
				o.Add(key, v);
				SkipWs();
				if (p >= s.Length) throw Error("unterminated object");
				if (s[p] == ',') { p++; SkipWs(); if (p < s.Length && s[p] == '}') { p++; return o; } continue; }
				if (s[p] == '}') { p++; return o; }
				throw Error("',' or '}' expected");
			}
		}

		private JSONNode ReadArray()
		{
			JSONArray a = new JSONArray();
			p++;
			SkipWs();
			if (p < s.Length && s[p] == ']') { p++; return a; }
			while (true)
			{
				a.Add(ReadValue());
				SkipWs();
				if (p >= s.Length) throw Error("unterminated array");
				if (s[p] == ',') { p++; SkipWs(); if (p < s.Length && s[p] == ']') { p++; return a; } continue; }
				if (s[p] == ']') { p++; return a; }
				throw Error("',' or ']' expected");
			}
		}

		private string ReadString()
		{
			char q = s[p++];
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (p >= s.Length) throw Error("unterminated string");
				char c = s[p++];
				if (c == q) break;
				if (c != '\\') { sb.Append(c); continue; }
				if (p >= s.Length) throw Error("unterminated string");
				char e = s[p++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (p + 4 > s.Length) throw Error("bad \\u escape");
						sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						p += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			return sb.ToString();
		}
	}
}
