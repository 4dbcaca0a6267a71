using System;
using UnityEngine;

namespace IXBERO.Storage.Web {
    /// <summary>
    /// A download kept by a WWWCache: its file and the time after which it counts as expired.
    /// </summary>
    public class WWWCacheItem {
        private readonly string path;
        private readonly DateTime expiresUtc;

        internal WWWCacheItem(string path, DateTime expiresUtc) {
            this.path = path;
            this.expiresUtc = expiresUtc;
        }

        internal string Path {
            get { return path; }
        }

        internal DateTime ExpiresUtc {
            get { return expiresUtc; }
        }

        public bool IsExpired {
            get { return DateTime.UtcNow >= expiresUtc; }
        }

        /// <summary>
        /// Reads the kept copy as a WWW would download it.
        /// </summary>
        public WWW Load() {
            return new WWW(new Uri(path).AbsoluteUri);
        }
    }
}
