using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// Settings with a value per key for each build platform, as edited in a settings asset; the values of the
    /// platform the game runs on are the ones read.
    /// </summary>
    [Serializable]
    public class PlatformDependentSettings
    {
        public List<string> keys;
        public List<string> android;
        public List<string> iOS;

        public PlatformDependentSettings()
        {
        }

        public PlatformDependentSettings(List<string> keys)
        {
            this.keys = keys;
            android = new List<string>(new string[keys.Count]);
            iOS = new List<string>(new string[keys.Count]);
        }

        /// <summary>
        /// The value of the key for this platform, or null when there is none.
        /// </summary>
        public string GetSetting(string key)
        {
            List<string> values = Application.platform == RuntimePlatform.IPhonePlayer ? iOS : android;
            int index = keys == null ? -1 : keys.IndexOf(key);
            return index >= 0 && values != null && index < values.Count ? values[index] : null;
        }
    }
}
