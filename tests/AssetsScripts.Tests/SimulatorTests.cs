using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AssetsScripts.Tests
{
    [Collection("unity")]
    public class SimulatorTests
    {
        // The developer scene plays the shipped game to the target level in its settings, then
        // AnalyzerSaver writes each analyzer table to graphs/ two folders above Application.dataPath.
        [Fact]
        public void SimulatorReachesItsTargetLevelAndSavesTheTables()
        {
            var folder = Path.Combine(Path.GetTempPath(), "simulator-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", Path.Combine(folder, "prefs.json"));
            PlayerLoop.Reset();
            PlayerLoop.EchoLog = false;
            PlayerLoop.DataPath = Path.Combine(folder, "Project", "Assets");
            try
            {
                Player.SimulatorScene.Open();
                var frames = 0;
                do
                    PlayerLoop.RunFrame();
                while (Player.SimulatorScene.Running && ++frames < 1000);

                Assert.False(Player.SimulatorScene.Running, string.Join("\n", PlayerLoop.TakeLog()));
                var level = Dorlezo.Managers.GameManager.Instance.LevelManager.CurrentLevel;
                var shown = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.name == "levelText").text;
                Assert.Equal(level.LevelNumber + " / " + level.LevelNumber, shown);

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
                PlayerLoop.Reset();
                PlayerLoop.DataPath = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
