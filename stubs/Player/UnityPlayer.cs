// Stand-in for the Unity player (the built game's executable): opens the game's scenes, runs frames
// and hands typed input to the scene, one command a line:
//   <object> <method> [argument]   sends that message to the named active object's scripts, as a UI
//                                  button wired to that method does
//   <object> click [times]         taps the named object (pointer down, up and click, and a world
//                                  sprite's OnMouseUpAsButton), as a finger does, a frame apart
// <object> is an active object's name (a clone's "(Clone)" may be left out), or a path down from one:
// Heroes/2/buyButton is the buyButton under the second active child of Heroes, HeroShop/Hero#2 the
// second active child of HeroShop named Hero.
//   wait <seconds>                 runs the frames of that many seconds
//   leave                          sends the app to the background (OnApplicationFocus(false),
//                                  OnApplicationPause(true)); its frames go on
//   return                         brings it back (OnApplicationPause(false), OnApplicationFocus(true))
//   quit                           quits as the app does (OnApplicationQuit, so the game saves)
// After each command it runs a frame and prints the log and the texts on screen that changed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Player
{
    public class PlayerSettings
    {
        /// <summary>The PlayerPrefs file (DORLEZO_PLAYERPREFS), or null for the stand-in's own.</summary>
        public string PrefsFile;

        /// <summary>The folder of the game data, or null for 002_AssetsScripts/Data.</summary>
        public string DataFolder;

        /// <summary>The port of the game server stand-in started with the game (0: a free one).</summary>
        public int ServerPort;

        /// <summary>The game server stand-in's settings file, or null for its serverdata.json.</summary>
        public string ServerData;

        public int? Seed;
        public bool DebugBuild;

        /// <summary>Whether the simulator scene opens instead of the game, and runs to its end.</summary>
        public bool Simulator;

        /// <summary>Whether the log is also echoed as it is written, with stack traces.</summary>
        public bool Trace;

        /// <summary>Whether each command read is printed before its output (for piped input).</summary>
        public bool Echo;
    }

    public sealed class UnityPlayer
    {
        readonly TextReader m_Input;
        readonly TextWriter m_Output;
        readonly PlayerSettings m_Settings;
        GameServer.Server m_Server;

        public UnityPlayer(TextReader input, TextWriter output, PlayerSettings settings)
        {
            m_Input = input;
            m_Output = output;
            m_Settings = settings ?? new PlayerSettings();
        }

        /// <summary>Starts the game, then plays the commands read until quit or the input ends.</summary>
        public void Run()
        {
            Start();
            try
            {
                string line;
                while (!PlayerLoop.HasQuit && (line = m_Input.ReadLine()) != null)
                    Execute(line);
                if (!PlayerLoop.HasQuit)
                    Execute("quit");
            }
            finally
            {
                Stop();
            }
        }

        /// <summary>Opens the first scene as the player does on launch and prints what it shows.</summary>
        public void Start()
        {
            if (m_Settings.PrefsFile != null)
                Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", Path.GetFullPath(m_Settings.PrefsFile));
            if (m_Settings.DataFolder != null)
                PlayerLoop.DataFolder = Path.GetFullPath(m_Settings.DataFolder);
            if (m_Settings.Seed.HasValue)
                PlayerLoop.Seed(m_Settings.Seed.Value);
            PlayerLoop.DebugBuild = m_Settings.DebugBuild;
            PlayerLoop.EchoLog = m_Settings.Trace;
            StartServer();

            Scenes.Register();
            m_Output.WriteLine("Commands: <object> <method> [argument], <object> click [times], wait <seconds>, leave, return, quit");
            if (m_Settings.Simulator)
                SimulatorScene.Open();
            else
                Scenes.Open(m_Server != null ? m_Server.Url : null);
            PlayerLoop.RunFrame();
            Print();
            while (m_Settings.Simulator && SimulatorScene.Running && !PlayerLoop.HasQuit)
            {
                PlayerLoop.RunFrame();
                Print();
            }
        }

        /// <summary>Plays one command and prints what it changed; false once the game has quit.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                return !PlayerLoop.HasQuit;
            if (m_Settings.Echo)
                m_Output.WriteLine("> " + line);
            var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Play(words);
            }
            catch (Exception e)
            {
                m_Output.WriteLine("Error: " + (m_Settings.Trace ? e.ToString() : e.Message));
            }
            Print();
            return !PlayerLoop.HasQuit;
        }

        void Play(string[] words)
        {
            if (words[0] == "quit" && words.Length == 1)
            {
                PlayerLoop.ApplicationQuit();
                return;
            }
            if (words[0] == "leave" && words.Length == 1)
            {
                PlayerLoop.ApplicationFocus(false);
                PlayerLoop.ApplicationPause(true);
                PlayerLoop.RunFrame();
                return;
            }
            if (words[0] == "return" && words.Length == 1)
            {
                PlayerLoop.ApplicationPause(false);
                PlayerLoop.ApplicationFocus(true);
                PlayerLoop.RunFrame();
                return;
            }
            if (words[0] == "wait" && words.Length == 2)
            {
                PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            }
            if (words.Length < 2)
                throw new ArgumentException("Type <object> <method> [argument], <object> click [times], wait <seconds>, leave, return or quit.");
            if (words[1] == "click")
            {
                var times = words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 1;
                for (var i = 0; i < times && !PlayerLoop.HasQuit; i++)
                {
                    Click(Find(words[0]));
                    PlayerLoop.RunFrame();
                }
                return;
            }
            var target = Find(words[0]);
            if (PlayerLoop.SendMessage(target, words[1], words.Length > 2 ? words[2] : null) == 0)
                throw new ArgumentException("'" + words[0] + "' has no script with a public method '" + words[1] + "'.");
            PlayerLoop.RunFrame();
        }

        static GameObject Find(string path)
        {
            var names = path.Split('/');
            var found = Object.FindObjectsOfType<Transform>().Where(t => Named(t, names[0])).ToList();
            for (var i = 1; i < names.Length; i++)
                found = found.SelectMany(t => Child(t, names[i])).ToList();
            if (found.Count == 0)
                throw new ArgumentException("No active object '" + path + "'.");
            return found[0].gameObject;
        }

        static bool Named(Transform t, string name)
        {
            return t.name == name || t.name == name + "(Clone)";
        }

        // The active children of t named name; name#n is the n-th of them (from 1), and a number n
        // alone the n-th active child.
        static Transform[] Child(Transform t, string name)
        {
            var children = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy).ToArray();
            var hash = name.LastIndexOf('#');
            int index;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out index))
                children = children.Where(c => Named(c, name.Substring(0, hash))).ToArray();
            else if (!int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                return children.Where(c => Named(c, name)).ToArray();
            return index >= 1 && index <= children.Length ? new[] { children[index - 1] } : new Transform[0];
        }

        static void Click(GameObject target)
        {
            if (EventSystem.current == null)
                throw new InvalidOperationException("The scene has no EventSystem.");
            EventSystem.Click(target);
            // A sprite in the world takes the tap as Unity's mouse message (touches act as the mouse).
            PlayerLoop.SendMessage(target, "OnMouseUpAsButton", null);
        }

        void Print()
        {
            foreach (var line in PlayerLoop.TakeLog())
                m_Output.WriteLine(line);
            foreach (var text in PlayerLoop.TakeChangedTexts())
                m_Output.WriteLine("  [" + text + "]");
            m_Output.Flush();
        }

        void StartServer()
        {
            try
            {
                m_Server = new GameServer.Server(GameServer.ServerData.Load(m_Settings.ServerData));
                // The server's clock runs with the game's, so a wait lets a tournament run out.
                var start = DateTime.UtcNow - TimeSpan.FromSeconds(Time.realtimeSinceStartup);
                m_Server.Clock = () => start.AddSeconds(Time.realtimeSinceStartup);
                m_Server.Start(m_Settings.ServerPort);
            }
            catch (Exception e)
            {
                m_Server = null;
                m_Output.WriteLine("Game server stand-in not started on port " + m_Settings.ServerPort + ": " + e.Message);
            }
        }

        /// <summary>Stops the game server stand-in started with the game.</summary>
        public void Stop()
        {
            if (m_Server != null)
                m_Server.Stop();
            m_Server = null;
        }
    }
}
