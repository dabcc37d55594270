// A small working replacement of the SimpleJSON library (not the library itself), written from its
// callers in src/. Parsing hands on to System.Text.Json. A missing key, and a JSON null, give a
// plain JSONNode that equals null, whose Value is "" and which converts to a null string.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON {

    /// <summary>
    /// Turns JSON text into a tree of nodes through System.Text.Json: each object becomes a
    /// JSONClass, where a later duplicate key overwrites the earlier one, each array becomes a
    /// JSONArray, and each string or other scalar becomes a JSONData. ToString writes the tree back
    /// as compact JSON.
    /// </summary>
    public class JSON {
        /// <summary>
        /// Returns null for null or empty text; text that is not JSON throws JsonException.
        /// </summary>
        public static JSONNode Parse(string text) {
            if (string.IsNullOrEmpty(text)) {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(text)) {
                return fromElement(document.RootElement);
            }
        }

        private static JSONNode fromElement(JsonElement element) {
            switch (element.ValueKind) {
                case JsonValueKind.Object:
                    JSONClass jsonClass = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject()) {
                        jsonClass.Add(property.Name, fromElement(property.Value));
                    }
                    return jsonClass;
                case JsonValueKind.Array:
                    JSONArray jsonArray = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray()) {
                        jsonArray.Add(fromElement(item));
                    }
                    return jsonArray;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    // Numbers, true and false keep their text and are written unquoted.
                    return new JSONData(element.GetRawText(), false);
            }
        }
    }

    public class JSONNode {
        public virtual JSONNode this[string key] {
            get { return new JSONNode(); }
        }

        public virtual string Value {
            get { return ""; }
        }

        public JSONArray AsArray {
            get { return this as JSONArray; }
        }

        public JSONClass AsObject {
            get { return this as JSONClass; }
        }

        public override string ToString() {
            return "null";
        }

        public static implicit operator JSONNode(string value) {
            return new JSONData(value);
        }

        public static implicit operator string(JSONNode node) {
            return node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b) {
            bool aIsNull = ReferenceEquals(a, null) || a.GetType() == typeof(JSONNode);
            bool bIsNull = ReferenceEquals(b, null) || b.GetType() == typeof(JSONNode);
            return (aIsNull && bIsNull) || ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return this == other;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    public class JSONData : JSONNode {
        private string value;
        private bool quoted;

        public JSONData(string value) : this(value, true) {
        }

        public JSONData(string value, bool quoted) {
            this.value = value;
            this.quoted = quoted;
        }

        public override string Value {
            get { return value; }
        }

        public override string ToString() {
            return value == null ? "null" : quoted ? JsonSerializer.Serialize(value) : value;
        }
    }

    public class JSONClass : JSONNode {
        private Dictionary<string, JSONNode> nodes = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key] {
            get {
                JSONNode node;
                return nodes.TryGetValue(key, out node) ? node : new JSONNode();
            }
        }

        public void Add(string key, JSONNode node) {
            nodes[key] = node;
        }

        /// <summary>
        /// Each key to its value's text: an object's or array's JSON, else the value as a string.
        /// </summary>
        public Dictionary<string, string> ToDictionary() {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JSONNode> pair in nodes) {
                dictionary[pair.Key] = pair.Value is JSONClass || pair.Value is JSONArray ? pair.Value.ToString() : (string)pair.Value;
            }
            return dictionary;
        }

        public override string ToString() {
            List<string> members = new List<string>();
            foreach (KeyValuePair<string, JSONNode> pair in nodes) {
                members.Add(JsonSerializer.Serialize(pair.Key) + ":" + pair.Value.ToString());
            }
            return "{" + string.Join(",", members) + "}";
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode> {
        private List<JSONNode> nodes = new List<JSONNode>();

        public int Count {
            get { return nodes.Count; }
        }

        public void Add(JSONNode node) {
            nodes.Add(node);
        }

        public IEnumerator<JSONNode> GetEnumerator() {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            List<string> items = new List<string>();
            foreach (JSONNode node in nodes) {
                items.Add(node.ToString());
            }
            return "[" + string.Join(",", items) + "]";
        }
    }
}
