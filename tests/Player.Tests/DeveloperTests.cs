using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Player.Tests
{
    // The developer scene and tools, through the built player run as the README says, each run its
    // own process (a fresh start of the scripts, as each play in Unity is).
    public class DeveloperTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dorlezo-developer-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        // "simulator" opens the developer scene, which plays the shipped game to the target level
        // of its settings; AnalyzerSaver then writes each analyzer table to graphs/ two folders
        // above Application.dataPath, the data folder.
        [Fact]
        public void TheSimulatorRunsToItsTargetLevelAndSavesTheTables()
        {
            var data = CopyData(Path.Combine(folder, "Project", "Data"));
            var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "Scenes", "GameSimulator.json")));
            var levels = settings.RootElement.GetProperty("levels").GetInt32();

            var output = RunPlayer("", "simulator", "--data", data);

            for (var level = 1; level <= levels; level++)
                Assert.Contains("/levelText: " + level + " / " + levels + "]", output);
            var lines = File.ReadAllLines(Path.Combine(folder, "graphs", "enemy health.csv"));
            Assert.Equal("enemy health,enemy health", lines[0]);
            var rows = lines.Skip(1).Select(l => l.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
            // Each enemy of each level logs its health, by the simulated time; it climbs with the level.
            Assert.True(rows.Count > levels);
            Assert.Equal(rows.Select(r => r[0]).OrderBy(t => t), rows.Select(r => r[0]));
            Assert.Equal(rows.Select(r => r[1]).OrderBy(h => h), rows.Select(r => r[1]));
            Assert.True(rows.Last()[1] > rows.First()[1]);
        }

        // A development build: the splash scene's overlay shows the log while the game loads,
        // and the game scene's developer panel steps the level and gives gold.
        [Fact]
        public void ADevelopmentBuildHasTheLogOverlayAndTheDeveloperPanel()
        {
            var output = RunPlayer("Developer ChangeLevel 3\nwait 1\nDeveloper Gold\n", "--debug");

            Assert.Contains("[Panel/Log: (Version) App Version: 1.0\nSTARTING GAME", output);
            Assert.Contains("[EnemyHealth/m_text: 6 HP]", output);
            Assert.Contains("[EnemyHealth/m_text: 7 HP]", output);
            Assert.Contains("[Gold/m_text: 100]", output);
            Assert.DoesNotContain("Error: ", output);
        }

        private string CopyData(string to)
        {
            var from = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(from, "002_AssetsScripts", "Data")))
                from = Path.GetDirectoryName(from);
            from = Path.Combine(from, "002_AssetsScripts", "Data");
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return to;
        }

        private string RunPlayer(string input, params string[] args)
        {
            return RunBuiltPlayer(Path.Combine(folder, "prefs.json"), input, args);
        }

        // Runs the built player with the commands as its input, its save file and a free port;
        // returns what it printed. A line "#until <text>" lets the game run on until the player has
        // printed the text (a server's reply takes real time), then the commands after it follow.
        internal static string RunBuiltPlayer(string prefs, string input, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            foreach (var arg in args.Concat(new[] { "--prefs", prefs, "--port", "0" }))
                start.ArgumentList.Add(arg);
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEndAsync();
                var printed = new StringBuilder();
                process.OutputDataReceived += (sender, line) => { lock (printed) printed.Append(line.Data).Append('\n'); };
                process.BeginOutputReadLine();
                var parts = input.Split("#until ");
                process.StandardInput.Write(parts[0]);
                foreach (var part in parts.Skip(1))
                {
                    var cue = part.Substring(0, part.IndexOf('\n'));
                    var deadline = DateTime.UtcNow.AddSeconds(30);
                    while (DateTime.UtcNow < deadline && !Printed(printed).Contains(cue))
                    {
                        process.StandardInput.Write("wait 0.1\n");
                        Thread.Sleep(50);
                    }
                    process.StandardInput.Write(part.Substring(cue.Length + 1));
                }
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(120000), "the player did not end");
                process.WaitForExit();
                var output = Printed(printed);
                Assert.True(process.ExitCode == 0, output + errors.Result);
                return output;
            }
        }

        private static string Printed(StringBuilder printed)
        {
            lock (printed)
                return printed.ToString();
        }
    }
}
