// Plain stand-in for the SimpleJSON plug-in (JSON nodes with lazy creation, base64 save/load), enough for the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public class JSONNode
	{
		// Reading a missing child gives a lazy node that creates the path when assigned.
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey, -1); } set { } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null, aIndex); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONNode Remove(int aIndex) { return null; }
		internal virtual JSONNode Find(string aKey) { return null; }
		internal virtual JSONNode Find(int aIndex) { return null; }
		internal virtual bool IsNull { get { return false; } }
		internal virtual void SetData(string aData, bool aRaw) { }
		// What a container stores: a lazy node's real node, or a JSON null.
		internal static JSONNode Solid(JSONNode v)
		{
			JSONLazyCreator lazy = v as JSONLazyCreator;
			if (lazy is object) v = lazy.Real;
			return ReferenceEquals(v, null) ? new JSONData(null, true) : v;
		}

		public int AsInt {
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0; }
			set { SetData(value.ToString(CultureInfo.InvariantCulture), true); }
		}
		public float AsFloat {
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { SetData(value.ToString("R", CultureInfo.InvariantCulture), true); }
		}
		public bool AsBool {
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
			set { SetData(value ? "true" : "false", true); }
		}

		public string SaveToBase64() { return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString())); }
		public static JSONNode LoadFromBase64(string aBase64) { return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aBase64))); }

		public static implicit operator JSONNode(string s) { return new JSONData(s, false); }
		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

		// A lazy node or a JSON null equals null.
		public static bool operator ==(JSONNode a, object b)
		{
			bool an = ReferenceEquals(a, null) || a.IsNull;
			JSONNode bn = b as JSONNode;
			bool bNull = b == null || (bn is object && bn.IsNull);
			if (an || bNull) return an && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s) {
				switch (c) {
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
			return sb.Append('"').ToString();
		}

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i < aJSON.Length) throw new FormatException("JSON: unexpected '" + aJSON[i] + "' at " + i);
			return node;
		}

		static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static void Expect(string s, ref int i, char c)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON: expected '" + c + "' at " + i);
			i++;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{') {
				JSONClass obj = new JSONClass();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return obj; }
				while (true) {
					SkipSpace(s, ref i);
					if (i >= s.Length || s[i] != '"') throw new FormatException("JSON: expected a key at " + i);
					string key = ParseString(s, ref i);
					Expect(s, ref i, ':');
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return obj;
				}
			}
			if (c == '[') {
				JSONArray arr = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return arr; }
				while (true) {
					arr[-1] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref i), false);
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
			string word = s.Substring(start, i - start);
			double d;
			if (word == "null") return new JSONData(null, true);
			if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return new JSONData(word, true);
			throw new FormatException("JSON: unexpected '" + (word.Length > 0 ? word : c.ToString()) + "' at " + start);
		}

		static string ParseString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			i++;
			while (i < s.Length && s[i] != '"') {
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				if (i >= s.Length) break;
				c = s[i++];
				switch (c) {
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				default: sb.Append(c); break;
				}
			}
			if (i >= s.Length) throw new FormatException("JSON: unterminated string");
			i++;
			return sb.ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey] {
			get { return Find(aKey) ?? base[aKey]; }
			set { m_Dict[aKey] = Solid(value); }
		}
		// By int index: the i-th value; setting past the end adds the value under the index as key.
		public override JSONNode this[int aIndex] {
			// Unlike SimpleJSON, whose object returns null for an index outside its entries and
			// ignores a set there, this getter gives a lazy node and the setter adds a new entry
			// keyed by the index's digits: setting [3] on a two-entry object adds key "3".
			get { return Find(aIndex) ?? base[aIndex]; }
			set {
				if (aIndex >= 0 && aIndex < m_Dict.Count) m_Dict.SetAt(aIndex, Solid(value));
				else m_Dict[aIndex.ToString(CultureInfo.InvariantCulture)] = Solid(value);
			}
		}
		public override int Count { get { return m_Dict.Count; } }
		public override JSONNode Remove(int aIndex)
		{
			JSONNode n = Find(aIndex);
			if (n is object) m_Dict.RemoveAt(aIndex);
			return n;
		}
		internal override JSONNode Find(string aKey) { JSONNode n; return aKey != null && m_Dict.TryGetValue(aKey, out n) ? n : null; }
		internal override JSONNode Find(int aIndex) { return aIndex >= 0 && aIndex < m_Dict.Count ? m_Dict.GetAt(aIndex).Value : null; }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> kv in m_Dict) {
				if (sb.Length > 1) sb.Append(',');
				sb.Append(Quote(kv.Key)).Append(':').Append(ReferenceEquals(kv.Value, null) ? "null" : kv.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		// Setting past the end pads with empty objects so that the value is found again at that index;
		// a negative index appends.
		public override JSONNode this[int aIndex] {
			get { return Find(aIndex) ?? base[aIndex]; }
			set {
				value = Solid(value);
				// SimpleJSON's array appends a value set at any index outside the list; here only
				// a negative index appends, and an index past the end is reached by padding:
				// setting [4] on a two-item list adds two empty objects, then puts the value at 4.
				if (aIndex >= 0 && aIndex < m_List.Count) { m_List[aIndex] = value; return; }
				while (aIndex > m_List.Count) m_List.Add(new JSONClass());
				m_List.Add(value);
			}
		}
		public override int Count { get { return m_List.Count; } }
		public override JSONNode Remove(int aIndex)
		{
			JSONNode n = Find(aIndex);
			if (n is object) m_List.RemoveAt(aIndex);
			return n;
		}
		internal override JSONNode Find(int aIndex) { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null; }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < m_List.Count; i++) {
				if (i > 0) sb.Append(',');
				sb.Append(ReferenceEquals(m_List[i], null) ? "null" : m_List[i].ToString());
			}
			return sb.Append(']').ToString();
		}
	}

	// A value: a string, or (raw) a number, true/false, or null.
	public class JSONData : JSONNode
	{
		string m_Data;
		bool m_Raw;

		public JSONData(string aData, bool aRaw) { m_Data = aData; m_Raw = aRaw; }
		public override string Value { get { return m_Data ?? ""; } set { SetData(value, false); } }
		internal override bool IsNull { get { return m_Data == null; } }
		internal override void SetData(string aData, bool aRaw) { m_Data = aData; m_Raw = aRaw; }
		public override string ToString() { return m_Data == null ? "null" : m_Raw ? m_Data : Quote(m_Data); }
	}

	// A missing child: reads through to the real node once the path exists, creates the path when assigned.
	class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Node;
		readonly string m_Key;
		readonly int m_Index;

		public JSONLazyCreator(JSONNode aNode, string aKey, int aIndex) { m_Node = aNode; m_Key = aKey; m_Index = aIndex; }

		internal JSONNode Real {
			get {
				JSONLazyCreator lazy = m_Node as JSONLazyCreator;
				JSONNode parent = lazy is object ? lazy.Real : m_Node;
				if (ReferenceEquals(parent, null)) return null;
				return m_Key != null ? parent.Find(m_Key) : parent.Find(m_Index);
			}
		}

		void Attach(JSONNode aValue)
		{
			JSONLazyCreator lazy = m_Node as JSONLazyCreator;
			JSONNode parent = lazy is object ? lazy.Container(m_Key == null) : m_Node;
			if (m_Key != null) parent[m_Key] = aValue;
			else parent[m_Index] = aValue;
		}

		// The object (or, for an int index, the array) this node stands for, created when missing.
		JSONNode Container(bool aByIndex)
		{
			JSONNode r = Real;
			if (r is JSONClass || r is JSONArray) return r;
			JSONNode c = aByIndex ? (JSONNode)new JSONArray() : new JSONClass();
			Attach(c);
			return c;
		}

		public override JSONNode this[string aKey] { set { Container(false)[aKey] = value; } }
		public override JSONNode this[int aIndex] { set { Container(true)[aIndex] = value; } }
		public override string Value { get { JSONNode r = Real; return r is object ? r.Value : ""; } set { SetData(value, false); } }
		public override int Count { get { JSONNode r = Real; return r is object ? r.Count : 0; } }
		public override JSONNode Remove(int aIndex) { JSONNode r = Real; return r is object ? r.Remove(aIndex) : null; }
		internal override JSONNode Find(string aKey) { JSONNode r = Real; return r is object ? r.Find(aKey) : null; }
		internal override JSONNode Find(int aIndex) { JSONNode r = Real; return r is object ? r.Find(aIndex) : null; }
		internal override bool IsNull { get { JSONNode r = Real; return !(r is object) || r.IsNull; } }
		internal override void SetData(string aData, bool aRaw)
		{
			JSONData d = Real as JSONData;
			if (d is object) d.SetData(aData, aRaw);
			else Attach(new JSONData(aData, aRaw));
		}
		public override string ToString() { JSONNode r = Real; return r is object ? r.ToString() : ""; }
	}
}
