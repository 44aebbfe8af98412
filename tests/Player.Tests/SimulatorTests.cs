using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Developer;
using Dorlezo.Managers;
using UnityEngine;
using Xunit;

// The tests share the stand-in engine's one player loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Player.Tests
{
    public class SimulatorTests
    {
        // "simulator" opens the developer scene, which plays the shipped game to the target level
        // of its settings; AnalyzerSaver then writes each analyzer table to graphs/ two folders
        // above Application.dataPath.
        [Fact]
        public void TheSimulatorRunsToItsTargetLevelAndSavesTheTables()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dorlezo-simulator-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = Path.Combine(folder, "prefs.json"), ServerPort = 0, Simulator = true });
            PlayerLoop.DataPath = Path.Combine(folder, "Project", "Assets");
            try
            {
                player.Start();

                Assert.False(SimulatorScene.Running);
                var level = GameManager.Instance.LevelManager.CurrentLevel;
                Assert.Contains("[levelText: 1 / " + level.LevelNumber + "]", output.ToString());
                Assert.Contains("[levelText: " + level.LevelNumber + " / " + level.LevelNumber + "]", output.ToString());

                var lines = File.ReadAllLines(Path.Combine(folder, "graphs", "enemy health.csv"));
                Assert.Equal("enemy health,enemy health", lines[0]);
                var rows = lines.Skip(1).Select(l => l.Split(',')).ToList();
                // Every enemy of every level logs its health, in the order of the simulated time.
                Assert.True(rows.Count > level.LevelNumber);
                var times = rows.Select(r => double.Parse(r[0], CultureInfo.InvariantCulture)).ToList();
                Assert.Equal(times.OrderBy(t => t), times);
                Assert.Equal(level.EnemyHealth.ToString(), rows.Last()[1]);
            }
            finally
            {
                player.Stop();
                PlayerLoop.Reset();
                PlayerLoop.DataPath = null;
                RemoveSimulatorHandlers();
                Directory.Delete(folder, true);
            }
        }

        // Unity reloads the scripts after a play, dropping the handlers the simulator put on the
        // core's static events; a test process does not, so they go here before other games run.
        static void RemoveSimulatorHandlers()
        {
            foreach (var dockyard in typeof(EnemyManager).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.GetValue(null)))
            {
                foreach (var field in dockyard.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    var handlers = field.GetValue(dockyard) as Delegate;
                    foreach (var handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
                    {
                        var type = handler.Method.DeclaringType;
                        if (type == typeof(GameSimulator) || type.DeclaringType == typeof(GameSimulator))
                            field.SetValue(dockyard, Delegate.Remove((Delegate)field.GetValue(dockyard), handler));
                    }
                }
            }
        }
    }
}
