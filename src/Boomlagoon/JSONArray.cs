using System.Collections;
using System.Collections.Generic;

namespace IXBERO.Cloud.Boomlagoon.JSON {
    /// <summary>
    /// A JSON array: a list of JSON values.
    /// </summary>
    public class JSONArray : IEnumerable<JSONValue> {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public void Add(JSONValue value) {
            values.Add(value);
        }

        public IEnumerator<JSONValue> GetEnumerator() {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return "[" + string.Join(",", values) + "]";
        }
    }
}
