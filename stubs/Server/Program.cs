// Part of the stand-in for the game's server: the command line (--port N, 5080 by default); runs until killed,
// Ctrl+C, or the end of a piped or terminal stdin.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port" && !int.TryParse(args[i + 1], out port))
                {
                    Console.Error.WriteLine("usage: GameServer [--port N]");
                    return 2;
                }
            }
            using (Server server = Server.Start(port))
            {
                Console.WriteLine("Game server listening on " + server.Url);
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                if (StdinCanClose())
                {
                    new Thread(() =>
                    {
                        while (Console.In.Read() != -1)
                        {
                        }
                        stop.Set();
                    }) { IsBackground = true }.Start();
                }
                stop.Wait();
            }
            return 0;
        }

        // A background job's stdin is /dev/null, which ends at once: only a pipe or a terminal is watched.
        static bool StdinCanClose()
        {
            if (!Directory.Exists("/proc/self/fd"))
            {
                return true;
            }
            string target = new FileInfo("/proc/self/fd/0").LinkTarget ?? "";
            return target.StartsWith("pipe:") || target.StartsWith("/dev/pts") || target.StartsWith("/dev/tty");
        }
    }
}
