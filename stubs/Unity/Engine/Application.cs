// Stand-in for the Unity engine: Application (the folder for saved data, the platform, which is the game's Android
// build, and OpenURL, which records the URLs a device would open) and StackTraceUtility.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        static readonly List<string> opened = new List<string>();

        /// <summary>The folder named by the environment variable PERSISTENT_DATA_PATH, or a folder under the temporary folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "isocity-persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game runs as its Android build: the stand-ins answer as an Android device.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>The URLs given to OpenURL, oldest first (for the host; emptied by EngineLoop.Reset).</summary>
        public static IList<string> openedURLs
        {
            get { return opened.AsReadOnly(); }
        }

        /// <summary>Records the URL, which a device would open in its browser or store.</summary>
        public static void OpenURL(string url)
        {
            opened.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Reset()
        {
            opened.Clear();
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }
}
