using System;
using System.Collections.Generic;

namespace IXBERO.Cloud.Extensions
{
    /// <summary>
    /// Typed values of a dictionary decoded from JSON or read from storage, with a default for a missing key or a value of another type.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static string GetString(this IDictionary<string, object> dict, string key, string def)
        {
            object value;
            return dict.TryGetValue(key, out value) && value is string ? (string)value : def;
        }

        public static long GetLong(this IDictionary<string, object> dict, string key, long def)
        {
            object value;
            return dict.TryGetValue(key, out value) && (value is long || value is int || value is double) ? Convert.ToInt64(value) : def;
        }

        public static object Get(this IDictionary<string, object> dict, string key, object def)
        {
            object value;
            return dict.TryGetValue(key, out value) && value != null ? value : def;
        }
    }
}
