// Test helper: a fresh scene as the start builds it, over an empty folder of saved data, and a restart of the
// program (the application quits, then a new process starts with nothing in memory and reads the saved files).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using IXBERO.Storage;
using IXBERO.Storage.Web;
using LanvoRix;
using UnityEngine;

namespace Game.Tests
{
    public static class GameScene
    {
        public static void Start()
        {
            string folder = Path.Combine(Path.GetTempPath(), "isocity-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            EngineLoop.Reset();
            ForgetMemory();
            Example.Program.BuildScene();
        }

        /// <summary>Quits and starts again on the same saved data; the singletons named lose their instance, as in a new process.</summary>
        public static void Restart(params Type[] singletons)
        {
            EngineLoop.Broadcast("OnApplicationQuit", null);
            EngineLoop.Reset();
            ForgetMemory();
            foreach (Type type in singletons)
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Example.Program.BuildScene();
        }

        static void ForgetMemory()
        {
            ((IDictionary)typeof(Storage).GetField("instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            ((IDictionary)typeof(WWWCache).GetField("caches", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Step(Example.Program.FrameTime);
            }
        }
    }
}
