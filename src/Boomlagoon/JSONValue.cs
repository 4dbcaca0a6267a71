using System.Globalization;
using System.Text.Json;

namespace IXBERO.Cloud.Boomlagoon.JSON {
    /// <summary>
    /// A JSON value: a string, number, object, array, boolean or null.
    /// </summary>
    public class JSONValue {
        public JSONValue(string str) {
            Type = str == null ? JSONValueType.Null : JSONValueType.String;
            Str = str;
        }

        public JSONValue(double number) {
            Type = JSONValueType.Number;
            Number = number;
        }

        public JSONValue(JSONObject obj) {
            Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
            Obj = obj;
        }

        public JSONValue(JSONArray array) {
            Type = array == null ? JSONValueType.Null : JSONValueType.Array;
            Array = array;
        }

        public JSONValue(bool boolean) {
            Type = JSONValueType.Boolean;
            Boolean = boolean;
        }

        private JSONValue() {
            Type = JSONValueType.Null;
        }

        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        public static implicit operator JSONValue(string str) {
            return new JSONValue(str);
        }

        public static implicit operator JSONValue(JSONObject obj) {
            return new JSONValue(obj);
        }

        /// <summary>
        /// The value as JSON text.
        /// </summary>
        public override string ToString() {
            switch (Type) {
                case JSONValueType.String:
                    return JsonSerializer.Serialize(Str);
                case JSONValueType.Number:
                    return Number.ToString("R", CultureInfo.InvariantCulture);
                case JSONValueType.Object:
                    return Obj.ToString();
                case JSONValueType.Array:
                    return Array.ToString();
                case JSONValueType.Boolean:
                    return Boolean ? "true" : "false";
                default:
                    return "null";
            }
        }

        internal static JSONValue FromElement(JsonElement element) {
            switch (element.ValueKind) {
                case JsonValueKind.String:
                    return new JSONValue(element.GetString());
                case JsonValueKind.Number:
                    return new JSONValue(element.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONValue(element.GetBoolean());
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty property in element.EnumerateObject()) {
                        obj.Add(property.Name, FromElement(property.Value));
                    }
                    return new JSONValue(obj);
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray()) {
                        array.Add(FromElement(item));
                    }
                    return new JSONValue(array);
                default:
                    return new JSONValue();
            }
        }
    }
}
