using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace IXBERO.Cloud.Boomlagoon.JSON {
    /// <summary>
    /// A JSON object: named JSON values.
    /// </summary>
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>> {
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public void Add(string key, JSONValue value) {
            values[key] = value;
        }

        public bool ContainsKey(string key) {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// The value under the key, or null when there is none.
        /// </summary>
        public JSONValue GetValue(string key) {
            JSONValue value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key) {
            JSONValue value = GetValue(key);
            return value == null ? string.Empty : value.Str;
        }

        public double GetNumber(string key) {
            JSONValue value = GetValue(key);
            return value == null ? double.NaN : value.Number;
        }

        /// <summary>
        /// The object in the JSON text, or null when the text is no JSON object.
        /// </summary>
        public static JSONObject Parse(string jsonString) {
            try {
                using (JsonDocument document = JsonDocument.Parse(jsonString)) {
                    return JSONValue.FromElement(document.RootElement).Obj;
                }
            } catch (JsonException) {
                return null;
            }
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return "{" + string.Join(",", values.Select(pair => JsonSerializer.Serialize(pair.Key) + ":" + pair.Value)) + "}";
        }
    }
}
