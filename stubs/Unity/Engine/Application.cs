// Stand-in for the Unity engine: Application (the folder for saved data) and StackTraceUtility.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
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
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }
}
