// Replacement for the SimpleJSON library: a small JSON parser and writer with the members src calls
// (JSON.Parse, JSONNode indexers, Value, AsInt/AsBool/AsDouble, Count, Childs). Written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        // Returns null for empty text; text that is not JSON becomes a single value node, as the callers expect no exception.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            int i = 0;
            try
            {
                JSONNode node = Read(text, ref i);
                SkipSpace(text, ref i);
                return i >= text.Length ? node : new JSONData(text.Trim(), false);
            }
            catch (FormatException)
            {
                return new JSONData(text.Trim(), false);
            }
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static JSONNode Read(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw new FormatException("unexpected end of JSON");
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONObject();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref i);
                    string key = ReadString(s, ref i);
                    SkipSpace(s, ref i);
                    Expect(s, ref i, ':');
                    obj[key] = Read(s, ref i);
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(Read(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref i), true);
            int start = i;
            while (i < s.Length && ",]} \t\r\n".IndexOf(s[i]) < 0) i++;
            string token = s.Substring(start, i - start);
            if (token.Length == 0) throw new FormatException("unexpected character in JSON");
            return token == "null" ? new JSONData(null, false) : new JSONData(token, false);
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new FormatException("expected '" + c + "' in JSON");
            i++;
        }

        static string ReadString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) break;
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            Expect(s, ref i, '"');
            return sb.ToString();
        }

        internal static string Quote(string v)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in v)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } set { } }
        public virtual string Value { get { return string.Empty; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        /// <summary>
        /// Text that is neither true/false nor a number gives false here, e.g. "yes" parses as 0,
        /// where SimpleJSON treats any non-empty text as true.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                return AsInt != 0;
            }
        }

        public virtual void Add(JSONNode item) { }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public static implicit operator JSONNode(string value) { return new JSONData(value, true); }

        // A missing member compares equal to null, so callers can test node["key"] == null.
        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bNull = b == null || b is JSONLazyCreator;
            if (aNull || bNull) return aNull && bNull;
            if (b is string) return a.Value == (string)b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    /// <summary>
    /// Add is not overridden, so a node added to an object without a key is dropped, where
    /// SimpleJSON stores it under a generated key.
    /// </summary>
    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                foreach (var kv in items) if (kv.Key == key) return kv.Value;
                return new JSONLazyCreator();
            }
            set
            {
                int i = items.FindIndex(kv => kv.Key == key);
                if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, value);
                else items.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : new JSONLazyCreator(); }
            set { items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
        }

        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Childs { get { foreach (var kv in items) yield return kv.Value; } }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var kv in items) parts.Add(JSON.Quote(kv.Key) + ":" + (kv.Value == null ? "null" : kv.Value.ToString()));
            return "{" + string.Join(",", parts) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(); }
            set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
        }

        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Childs { get { return items; } }
        public override void Add(JSONNode item) { items.Add(item); }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var n in items) parts.Add(n == null ? "null" : n.ToString());
            return "[" + string.Join(",", parts) + "]";
        }
    }

    // A string, number, true/false or null; quoted records whether it was written as a JSON string.
    public class JSONData : JSONNode
    {
        string value;
        readonly bool quoted;

        public JSONData(string value, bool quoted)
        {
            this.value = value;
            this.quoted = quoted;
        }

        public override string Value { get { return value ?? string.Empty; } set { this.value = value; } }
        public override string ToString() { return value == null ? "null" : quoted ? JSON.Quote(value) : value; }
    }

    /// <summary>
    /// No setter is overridden, so assigning through a missing member, as in node["a"]["b"] = x
    /// with no "a", is lost, where SimpleJSON's lazy creator adds the new object to its parent.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        public override string ToString() { return string.Empty; }
    }
}
