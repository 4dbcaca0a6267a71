/*
 * Converts an object to and from a string-keyed dictionary for storage.
 */
using System.Collections.Generic;

namespace IXBERO.Storage {
    public interface IStorable {
        void FromStorage(IDictionary<string, object> dict);
        IDictionary<string, object> ToStorage();
    }
}
