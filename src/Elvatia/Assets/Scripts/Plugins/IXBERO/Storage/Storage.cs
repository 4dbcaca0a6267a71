using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace IXBERO.Storage {
    /// <summary>
    /// One dictionary of saved data per lifecycle. Forever, Player, Game and Purchases are saved to a file under
    /// Application.persistentDataPath, when asked and when the application pauses or quits; Session lives in memory.
    /// Values come back with their own types: int, long, float, double, decimal, bool, string, DateTime,
    /// List&lt;object&gt;, Dictionary&lt;string, object&gt; and IStorable objects, as their own class.
    /// </summary>
    public class Storage {
        private static readonly Dictionary<StorageLifecycle, Storage> instances = new Dictionary<StorageLifecycle, Storage>();
        private static readonly object fileLock = new object();
        private static Saver saver;

        private readonly StorageLifecycle lifecycle;
        private long saves, written;

        /// <summary>
        /// Raised before the data is saved, so that its owners can copy their fields in.
        /// </summary>
        public event Action OnSync;

        public Dictionary<string, object> Root { get; private set; }

        private Storage(StorageLifecycle lifecycle) {
            this.lifecycle = lifecycle;
            Root = new Dictionary<string, object>();
            if (lifecycle != StorageLifecycle.Session && File.Exists(FilePath)) {
                try {
                    using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath))) {
                        Root = (Dictionary<string, object>)Read(document.RootElement);
                    }
                } catch (Exception e) {
                    Debug.LogError("Storage " + lifecycle + " could not be read, starting empty: " + e.Message);
                }
            }
        }

        private string FilePath {
            get { return Path.Combine(Application.persistentDataPath, "storage_" + lifecycle.ToString().ToLowerInvariant() + ".json"); }
        }

        public static Storage Get(StorageLifecycle lifecycle) {
            if (saver == null) {
                saver = new GameObject("Storage").AddComponent<Saver>();
                GameObject.DontDestroyOnLoad(saver.gameObject);
            }
            Storage storage;
            if (!instances.TryGetValue(lifecycle, out storage)) {
                instances[lifecycle] = storage = new Storage(lifecycle);
            }
            return storage;
        }

        /// <summary>
        /// The dictionary under the key, made if there is none yet; changes to it are saved with the storage.
        /// </summary>
        public Dictionary<string, object> GetDictionary(string key) {
            object value;
            if (!Root.TryGetValue(key, out value) || !(value is Dictionary<string, object>)) {
                Root[key] = value = new Dictionary<string, object>();
            }
            return (Dictionary<string, object>)value;
        }

        public static void SaveLifecycle(StorageLifecycle lifecycle, bool background) {
            Get(lifecycle).Save(background);
        }

        private void Save(bool background) {
            if (OnSync != null) {
                OnSync();
            }
            if (lifecycle == StorageLifecycle.Session) {
                return;
            }
            string json = Encoding.UTF8.GetString(Write(Root));
            string path = FilePath;
            long version = ++saves;
            Action write = () => {
                lock (fileLock) {
                    if (version < written) {
                        return;
                    }
                    written = version;
                    File.WriteAllText(path + ".tmp", json);
                    File.Move(path + ".tmp", path, true);
                }
            };
            if (background) {
                Task.Run(write);
            } else {
                write();
            }
        }

        #region Saving on pause and quit

        private class Saver : MonoBehaviour {
            private void OnApplicationPause(bool paused) {
                if (paused) {
                    SaveAll();
                }
            }

            private void OnApplicationQuit() {
                SaveAll();
            }

            private static void SaveAll() {
                foreach (Storage storage in new List<Storage>(instances.Values)) {
                    storage.Save(false);
                }
            }
        }

        #endregion

        #region Encoding: a string, a bool or null is itself; every other value is ["type", ...]

        private static byte[] Write(object value) {
            using (MemoryStream stream = new MemoryStream()) {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) {
                    Write(writer, value);
                }
                return stream.ToArray();
            }
        }

        private static void Write(Utf8JsonWriter writer, object value) {
            if (value == null) {
                writer.WriteNullValue();
            } else if (value is string) {
                writer.WriteStringValue((string)value);
            } else if (value is bool) {
                writer.WriteBooleanValue((bool)value);
            } else {
                writer.WriteStartArray();
                if (value is int) {
                    writer.WriteStringValue("int");
                    writer.WriteNumberValue((int)value);
                } else if (value is long) {
                    writer.WriteStringValue("long");
                    writer.WriteNumberValue((long)value);
                } else if (value is float) {
                    writer.WriteStringValue("float");
                    writer.WriteNumberValue((float)value);
                } else if (value is double) {
                    writer.WriteStringValue("double");
                    writer.WriteNumberValue((double)value);
                } else if (value is decimal) {
                    writer.WriteStringValue("decimal");
                    writer.WriteStringValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
                } else if (value is DateTime) {
                    writer.WriteStringValue("date");
                    writer.WriteNumberValue(((DateTime)value).Ticks);
                    writer.WriteNumberValue((int)((DateTime)value).Kind);
                } else if (value is IStorable) {
                    writer.WriteStringValue("storable");
                    writer.WriteStringValue(value.GetType().AssemblyQualifiedName);
                    WriteDictionary(writer, ((IStorable)value).ToStorage());
                } else if (value is IDictionary) {
                    writer.WriteStringValue("dict");
                    IDictionary dictionary = (IDictionary)value;
                    WriteDictionary(writer, dictionary.Keys.Cast<object>().Select(key => new KeyValuePair<string, object>(key.ToString(), dictionary[key])));
                } else if (value is IEnumerable) {
                    writer.WriteStringValue("list");
                    writer.WriteStartArray();
                    foreach (object item in (IEnumerable)value) {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                } else {
                    throw new NotSupportedException("Storage can't save a " + value.GetType());
                }
                writer.WriteEndArray();
            }
        }

        private static void WriteDictionary(Utf8JsonWriter writer, IEnumerable<KeyValuePair<string, object>> dictionary) {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, object> entry in dictionary) {
                writer.WritePropertyName(entry.Key);
                Write(writer, entry.Value);
            }
            writer.WriteEndObject();
        }

        private static object Read(JsonElement element) {
            switch (element.ValueKind) {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Array:
                    break;
                default:
                    return null;
            }
            switch (element[0].GetString()) {
                case "int":
                    return element[1].GetInt32();
                case "long":
                    return element[1].GetInt64();
                case "float":
                    return element[1].GetSingle();
                case "double":
                    return element[1].GetDouble();
                case "decimal":
                    return decimal.Parse(element[1].GetString(), CultureInfo.InvariantCulture);
                case "date":
                    return new DateTime(element[1].GetInt64(), (DateTimeKind)element[2].GetInt32());
                case "storable":
                    IStorable storable = (IStorable)Activator.CreateInstance(Type.GetType(element[1].GetString(), true), true);
                    storable.FromStorage(ReadDictionary(element[2]));
                    return storable;
                case "dict":
                    return ReadDictionary(element[1]);
                default:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element[1].EnumerateArray()) {
                        list.Add(Read(item));
                    }
                    return list;
            }
        }

        private static Dictionary<string, object> ReadDictionary(JsonElement element) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            foreach (JsonProperty property in element.EnumerateObject()) {
                dictionary[property.Name] = Read(property.Value);
            }
            return dictionary;
        }

        #endregion
    }
}
