/*
 * Provides one settings asset per subclass type. Instance loads a Resources asset named exactly
 * like the class, or, if none exists, creates an in-memory instance whose platform settings start
 * from GetKeys(). GetSetting reads values from those platform settings and returns the default,
 * with a warning, when a value is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LanvoRix
{
    public abstract class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {

        public PlatformDependentSettings platformDependent;

        protected SettingsObject() { }

        private const string SettingsFolder = "Settings/Resources";
        private const string AssetExtension = ".asset";

        private static T _instance;

        public abstract List<string> GetKeys();

        public static T Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                string name = typeof(T).Name;
                // Resources.Load searches every Resources folder for this name, so the asset file
                // must share the class name. The `as T` cast yields null for an asset of another
                // type.
                _instance = Resources.Load(name) as T;

                if (_instance == null)
                {
                    _instance = ScriptableObject.CreateInstance<T>();
                    _instance.platformDependent = new PlatformDependentSettings(_instance.GetKeys());
                }

                return _instance;
            }
        }

        public string GetSetting(string key, string defaultValue = "")
        {
            string value = platformDependent.GetSetting(key);
            // A null or empty value counts as missing, so a key deliberately set to nothing still
            // returns defaultValue.
            if (String.IsNullOrEmpty(value))
            {
                Debug.LogWarning(
                    string.Format("{0}: Returning default value ('{1}') for setting '{2}'.",
                    GetType(), defaultValue, key));
                return defaultValue;
            }
            return value;
        }
    }
}
