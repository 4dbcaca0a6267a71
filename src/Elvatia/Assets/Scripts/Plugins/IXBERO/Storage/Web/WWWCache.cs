using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace IXBERO.Storage.Web {
    /// <summary>
    /// A named cache of downloads, kept in files under Application.persistentDataPath. Its index (URL, file and
    /// expiry) is saved by StoreIndex and read back the first time the cache is asked for. A stored copy is replaced
    /// whole, so that a read of it never sees half of it.
    /// </summary>
    public class WWWCache {
        private const string IndexFile = "index.txt";
        private static readonly Dictionary<string, WWWCache> caches = new Dictionary<string, WWWCache>();

        private readonly string folder;
        private readonly Dictionary<string, WWWCacheItem> items = new Dictionary<string, WWWCacheItem>();

        private WWWCache(string name) {
            folder = Path.Combine(Application.persistentDataPath, "WWWCache", name);
            Directory.CreateDirectory(folder);
            string index = Path.Combine(folder, IndexFile);
            if (File.Exists(index)) {
                foreach (string line in File.ReadAllLines(index)) {
                    string[] parts = line.Split('\t');
                    items[parts[0]] = new WWWCacheItem(Path.Combine(folder, parts[1]), new DateTime(long.Parse(parts[2]), DateTimeKind.Utc));
                }
            }
        }

        public static WWWCache Get(string name) {
            WWWCache cache;
            if (!caches.TryGetValue(name, out cache)) {
                caches[name] = cache = new WWWCache(name);
            }
            return cache;
        }

        /// <summary>
        /// The kept download of the URL, or null when there is none.
        /// </summary>
        public WWWCacheItem this[string url] {
            get {
                WWWCacheItem item;
                return items.TryGetValue(url, out item) && File.Exists(item.Path) ? item : null;
            }
        }

        public void StoreInCache(WWW www, TimeSpan expireAfter) {
            string file = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(www.url)));
            string path = Path.Combine(folder, file);
            File.WriteAllBytes(path + ".tmp", www.bytes);
            File.Move(path + ".tmp", path, true);
            items[www.url] = new WWWCacheItem(path, DateTime.UtcNow + expireAfter);
        }

        public void StoreIndex() {
            StringBuilder index = new StringBuilder();
            foreach (KeyValuePair<string, WWWCacheItem> item in items) {
                index.Append(item.Key).Append('\t').Append(Path.GetFileName(item.Value.Path)).Append('\t').Append(item.Value.ExpiresUtc.Ticks).Append('\n');
            }
            File.WriteAllText(Path.Combine(folder, IndexFile), index.ToString());
        }
    }
}
