// Test helper: a fresh scene as the start builds it, on a device of its own (an empty folder of saved data), with
// the stand-in game server running; a restart of the program (the application quits, then a new process starts with
// nothing in memory and reads the saved files); and a switch to another device.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using IXBERO.Core;
using IXBERO.Storage;
using IXBERO.Storage.Web;
using LanvoRix;
using LanvoRix.Ads;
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

        /// <summary>Quits and starts again on the same device.</summary>
        public static void Restart()
        {
            SwitchTo(Device);
        }

        /// <summary>Quits and starts the game on the given device, as a new process: the game's singletons and caches are gone.</summary>
        public static void SwitchTo(string device)
        {
            EngineLoop.Broadcast("OnApplicationQuit", null);
            Device = device;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device);
            EngineLoop.Reset();
            foreach (Type type in typeof(CityIsland).Assembly.GetTypes())
            {
                for (Type b = type.BaseType; b != null && !type.ContainsGenericParameters; b = b.BaseType)
                {
                    if (b.IsGenericType && (b.GetGenericTypeDefinition() == typeof(Singleton<>) || b.GetGenericTypeDefinition() == typeof(SettingsObject<>)))
                    {
                        b.GetField("_instance", Hidden).SetValue(null, null);
                    }
                }
            }
            typeof(SharedAdState).GetField("_gameInterface", Hidden).SetValue(null, null);
            ((IDictionary)typeof(ServiceLocator).GetField("_services", Hidden).GetValue(null)).Clear();
            ((IDictionary)typeof(Storage).GetField("instances", Hidden).GetValue(null)).Clear();
            ((IDictionary)typeof(WWWCache).GetField("caches", Hidden).GetValue(null)).Clear();
            Example.Program.BuildScene();
        }

        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

        /// <summary>Sends the stand-in server what the game's operators would set there: a JSON body to a path.</summary>
        public static void Serve(string path, string json)
        {
            using (HttpClient client = new HttpClient())
            {
                Assert.True(client.PostAsync(server.Url + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
            }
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
