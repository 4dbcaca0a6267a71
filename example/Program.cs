// The start: does the host's part, as the Unity player would, and no more. It starts the stand-in game server
// (unless WWW_REDIRECT already names one) and points the WWW stand-in at it, builds the objects that the
// game's scenes hold, in code, then steps the frame loop for the frames or seconds given on the command line
// (--frames N or --seconds S; two seconds by default), the game's Debug output going to the console, and
// tells the scripts that the application quits, as the player does.
using System;
using System.Globalization;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            int frames = Mathf.RoundToInt(2f / FrameTime);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                float value = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
                if (args[i] == "--frames")
                {
                    frames = (int)value;
                }
                else if (args[i] == "--seconds")
                {
                    frames = Mathf.CeilToInt(value / FrameTime);
                }
                else
                {
                    Console.Error.WriteLine("usage: example [--frames N | --seconds S]");
                    return 2;
                }
            }

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT")))
            {
                Environment.SetEnvironmentVariable("WWW_REDIRECT", GameServer.Server.Start(0).Url);
            }
            BuildScene();
            for (int frame = 0; frame < frames; frame++)
            {
                EngineLoop.Step(FrameTime);
            }
            EngineLoop.Broadcast("OnApplicationQuit", null);
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "Ran {0} frames, {1:F1} s of game time.", Time.frameCount, Time.time));
            return 0;
        }

        /// <summary>Builds the objects that the game's scenes hold.</summary>
        public static void BuildScene()
        {
            new GameObject("Scheduler").AddComponent<Scheduler>();
            new GameObject("TimerManager").AddComponent<TimerManager>();
            new GameObject("QuanoTroServices").AddComponent<CIGQuanoTroServices>();
            BuildIsland();
        }

        /// <summary>The island: its camera, a 40 x 40 grid with its overlay, and the input that pans, zooms and taps it.</summary>
        static void BuildIsland()
        {
            Camera camera = new GameObject("IslandCamera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, -20f, -100f);

            GameObject islandObject = new GameObject("Island");
            islandObject.SetActive(false);
            CityIsland island = islandObject.AddComponent<CityIsland>();
            island.islandCamera = camera;
            island.islandWorldBounds = new Bounds(new Vector3(0f, -20f, 0f), new Vector3(84f, 44f, 0f));
            GameObject gridObject = new GameObject("Grid");
            gridObject.transform.SetParent(islandObject.transform);
            island.grid = gridObject.AddComponent<Grid>();
            gridObject.AddComponent<GridOverlay>();
            islandObject.AddComponent<IslandInput>();
            islandObject.SetActive(true);
        }
    }
}
