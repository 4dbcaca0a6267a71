using System.Collections.Generic;

namespace IXBERO.Storage {
    /// <summary>
    /// A dictionary that Storage saves and gives back as its own class.
    /// </summary>
    public class StorableDictionary<T> : Dictionary<string, T>, IStorable {
        public void FromStorage(IDictionary<string, object> dict) {
            Clear();
            foreach (KeyValuePair<string, object> pair in dict) {
                this[pair.Key] = (T)pair.Value;
            }
        }

        public IDictionary<string, object> ToStorage() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (KeyValuePair<string, T> pair in this) {
                dict[pair.Key] = pair.Value;
            }
            return dict;
        }
    }
}
