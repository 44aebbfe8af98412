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
        public void TapsKillTheEnemyAndItsGoldIsCollected()
        {
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
            try
            {
                player.Start();
                var shown = Take(output);
                Assert.Contains("[EnemyHealth/m_text: 6 HP]", shown);
                Assert.Contains("[Gold/m_text: 0]", shown);

                player.Execute("AttackInput click 3");
                Assert.Contains("[EnemyHealth/m_text: 0 HP]", Take(output));
                player.Execute("wait 3");
                Assert.Contains("[Gold/m_text: 1]", Take(output));
            }
            finally
            {
                player.Stop();
            }
        }

        private static string Take(StringWriter output)
        {
            var text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
