// Stand-in for the Unity player (the built game's executable): starts the game on the console.
//   dotnet run --project stubs/Player [-- --prefs file] [--data folder] [--port n] [--seed n] [--debug] [--trace] [simulator]
//   --prefs   the PlayerPrefs file (sets DORLEZO_PLAYERPREFS; default: the stand-in's own file)
//   --data    the folder of the game data (default: 002_AssetsScripts/Data)
//   --port    the port of the game server stand-in started with the game (default 5087, 0: a free one)
//   --server-data  the game server stand-in's settings file (default: its serverdata.json)
//   --seed    seeds UnityEngine.Random, so a run can be repeated
//   --debug   runs as a development build (Debug.isDebugBuild)
//   --trace   also prints the log as it is written, with the stack traces of exceptions (to stderr)
//   simulator opens the developer scene that runs the game simulator to its end (see SimulatorScene)
// Commands are read from the console, one a line (see UnityPlayer).
using System;
using System.Globalization;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = new PlayerSettings { ServerPort = 5087, Echo = Console.IsInputRedirected };
            for (var i = 0; i < args.Length; i++)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--prefs":
                        settings.PrefsFile = value;
                        i++;
                        break;
                    case "--data":
                        settings.DataFolder = value;
                        i++;
                        break;
                    case "--server-data":
                        settings.ServerData = value;
                        i++;
                        break;
                    case "--port":
                        settings.ServerPort = int.Parse(value, CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--seed":
                        settings.Seed = int.Parse(value, CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--debug":
                        settings.DebugBuild = true;
                        break;
                    case "--trace":
                        settings.Trace = true;
                        break;
                    case "simulator":
                        settings.Simulator = true;
                        break;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[i]);
                        return 2;
                }
            }
            new UnityPlayer(Console.In, Console.Out, settings).Run();
            return 0;
        }
    }
}
