// Stand-in for the Unity engine: Resources.Load, which reads the game's Resources folder (the folder named by the
// environment variable RESOURCES_PATH, else the Resources folder beside the running program, where the game's
// build copies src/Assets/Resources): a text or .bytes file as a TextAsset.
using System;
using System.IO;
using System.Linq;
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
            return new TextAsset(File.ReadAllBytes(file)) { name = name };
        }
    }
}
