using System.Collections.Generic;

namespace IXBERO.Storage {
    /// <summary>
    /// A list that Storage saves and gives back as its own class.
    /// </summary>
    public class StorableList<T> : List<T>, IStorable {
        private const string ItemsKey = "items";

        public void FromStorage(IDictionary<string, object> dict) {
            Clear();
            foreach (object item in (List<object>)dict[ItemsKey]) {
                Add((T)item);
            }
        }

        public IDictionary<string, object> ToStorage() {
            return new Dictionary<string, object> { { ItemsKey, ConvertAll(item => (object)item) } };
        }
    }
}
