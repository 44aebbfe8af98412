// Stand-in for the game's own server, as a program: serves on http://127.0.0.1:<port>/ until stopped.
//   dotnet run --project stubs/GameServer [-- --port 5087] [--data path/to/serverdata.json]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = 5087;
            string path = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--data")
                    path = args[i + 1];
            }

            var server = new Server(ServerData.Load(path)) { Log = Console.WriteLine };
            server.Start(port);
            Console.WriteLine("Game server stand-in on " + server.Url + " (Ctrl+C stops it)");
            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.Wait();
            server.Stop();
        }
    }
}
