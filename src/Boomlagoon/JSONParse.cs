namespace IXBERO.Cloud.Boomlagoon.JSON {
    /// <summary>
    /// Typed fields of a JSON object, with a default for a field that is missing or of another type.
    /// </summary>
    public static class JSONParse {
        private static JSONValue Field(JSONObject obj, string key, JSONValueType type) {
            JSONValue value = obj.GetValue(key);
            return value != null && value.Type == type ? value : null;
        }

        public static string StringField(JSONObject obj, string key, string def) {
            JSONValue value = Field(obj, key, JSONValueType.String);
            return value == null ? def : value.Str;
        }

        public static int IntField(JSONObject obj, string key, int def) {
            JSONValue value = Field(obj, key, JSONValueType.Number);
            return value == null ? def : (int)value.Number;
        }

        public static bool BoolField(JSONObject obj, string key, bool def) {
            JSONValue value = Field(obj, key, JSONValueType.Boolean);
            return value == null ? def : value.Boolean;
        }
    }
}
