using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Player.Tests
{
    public class PlayerTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-player-" + Guid.NewGuid() + ".json");

        public void Dispose()
        {
            PlayerLoop.Reset();
            File.Delete(prefs);
        }

        [Fact]
        public void TheGameSceneStartsWithTheShippedDataAndATapHitsTheEnemy()
        {
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
            try
            {
                player.Start();
                var shown = output.ToString();
                Assert.Contains("[m_enemy_name: ", shown);
                Assert.Contains("[m_text: 6 HP]", shown);
                Assert.Contains("[stageDenominator: 10]", shown);

                player.Execute("AttackInput click");
                Assert.Contains("[m_text: 4 HP]", output.ToString().Substring(shown.Length));
            }
            finally
            {
                player.Stop();
            }
        }
    }
}
