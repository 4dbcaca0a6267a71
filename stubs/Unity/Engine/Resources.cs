// Stand-in for the Unity engine: Resources.Load, which reads the game's Resources folder (the folder named by the
// environment variable RESOURCES_PATH, else the Resources folder beside the running program, where the game's
// build copies src/Assets/Resources): a .json file named after a ScriptableObject class as that ScriptableObject,
// filled by JsonUtility's rules; a text, .bytes or other .json file as a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, KeyValuePair<DateTime, ScriptableObject>> loaded = new Dictionary<string, KeyValuePair<DateTime, ScriptableObject>>();
        static readonly Dictionary<string, Type> assetTypes = new Dictionary<string, Type>();

        static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                return string.IsNullOrEmpty(folder) ? Path.Combine(AppContext.BaseDirectory, "Resources") : folder;
            }
        }

        public static Object Load(string path)
        {
            string directory = Path.GetDirectoryName(Path.Combine(Folder, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string file = Directory.GetFiles(directory, name + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            if (string.Equals(Path.GetExtension(file), ".json", StringComparison.OrdinalIgnoreCase))
            {
                Type type = AssetType(name);
                if (type != null)
                {
                    return LoadScriptableObject(file, name, type);
                }
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = name };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>As Unity does, loading the same asset again gives the same object (until the file changes or it is destroyed).</summary>
        static ScriptableObject LoadScriptableObject(string file, string name, Type type)
        {
            string key = Path.GetFullPath(file);
            DateTime written = File.GetLastWriteTimeUtc(file);
            KeyValuePair<DateTime, ScriptableObject> entry;
            if (loaded.TryGetValue(key, out entry) && entry.Key == written && entry.Value && entry.Value.GetType() == type)
            {
                return entry.Value;
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            JsonUtility.Overwrite(File.ReadAllText(file), asset);
            asset.name = name;
            loaded[key] = new KeyValuePair<DateTime, ScriptableObject>(written, asset);
            return asset;
        }

        /// <summary>The ScriptableObject class (not abstract or generic) named like the asset, or null.</summary>
        static Type AssetType(string name)
        {
            Type type;
            if (assetTypes.TryGetValue(name, out type))
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                type = types.FirstOrDefault(t => t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
                if (type != null)
                {
                    assetTypes[name] = type;
                    return type;
                }
            }
            return null;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
