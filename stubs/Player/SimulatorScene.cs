// Stand-in for the developer scene file (Unity editor): the scene that runs the game simulator
// (Assets.Scripts.Developer.GameSimulator) until its target level and then saves the analyzer tables
// with AnalyzerSaver, built in code. The simulator's settings (its serialized fields) are the game
// data's Scenes/GameSimulator.json; its display texts are filled in by the stand-in engine.
using System.IO;
using Assets.Scripts.Developer;
using UnityEngine;

namespace Player
{
    public static class SimulatorScene
    {
        public const string Name = "Simulator";

        static bool s_Registered;

        /// <summary>Opens the simulator scene, registered after the game's scenes.</summary>
        public static void Open()
        {
            Scenes.Register();
            if (!s_Registered)
            {
                s_Registered = true;
                PlayerLoop.AddScene(Name, Build);
            }
            PlayerLoop.LoadScene(Name);
        }

        /// <summary>Whether the simulation still runs, from the first frame on (GameSimulator runs it in its Start coroutine).</summary>
        public static bool Running { get { return PlayerLoop.CoroutineCount > 0; } }

        public static void Build()
        {
            var simulator = new GameObject("GameSimulator");
            simulator.AddComponent<AnalyzerSaver>();
            var settings = File.ReadAllText(Path.Combine(PlayerLoop.DataFolder, "Scenes", "GameSimulator.json"));
            JsonUtility.FromJsonOverwrite(settings, simulator.AddComponent<GameSimulator>());
        }
    }
}
