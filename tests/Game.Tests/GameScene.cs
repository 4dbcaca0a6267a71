// Test helper: a fresh scene as the start builds it, on a device of its own (an empty folder of saved data), with
// the stand-in game server running; a restart of the program (the application quits, then a new process starts with
// nothing in memory and reads the saved files); and a switch to another device.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using IXBERO.Storage;
using IXBERO.Storage.Web;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static class GameScene
    {
        static GameServer.Server server;

        /// <summary>The folder of saved data of the device the game runs on.</summary>
        public static string Device { get; private set; }

        /// <summary>Starts the game on a new device; returns the device.</summary>
        public static string Start()
        {
            if (server == null)
            {
                server = GameServer.Server.Start(0);
            }
            Environment.SetEnvironmentVariable("WWW_REDIRECT", server.Url);
            SwitchTo(Path.Combine(Path.GetTempPath(), "isocity-tests", Guid.NewGuid().ToString("N")));
            return Device;
        }

        /// <summary>Quits and starts again on the same device; the singletons named lose their instance, as in a new process.</summary>
        public static void Restart(params Type[] singletons)
        {
            SwitchTo(Device, singletons);
        }

        /// <summary>Quits and starts the game on the given device.</summary>
        public static void SwitchTo(string device, params Type[] singletons)
        {
            EngineLoop.Broadcast("OnApplicationQuit", null);
            foreach (Type type in singletons)
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Open(device);
        }

        static void Open(string device)
        {
            Device = device;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device);
            EngineLoop.Reset();
            ((IDictionary)typeof(Storage).GetField("instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            ((IDictionary)typeof(WWWCache).GetField("caches", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Example.Program.BuildScene();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Step(Example.Program.FrameTime);
            }
        }

        /// <summary>Steps frames, giving the network time, until the instruction is done (ten seconds at most).</summary>
        public static void Await(CustomYieldInstruction instruction)
        {
            for (int i = 0; i < 2000 && instruction.keepWaiting; i++)
            {
                Frames(1);
                Thread.Sleep(5);
            }
            Assert.False(instruction.keepWaiting, "still waiting after ten seconds");
        }
    }
}
