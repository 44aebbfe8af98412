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
        public void TapsKillEnemiesWhoseGoldIsCollectedAndBuysAHero()
        {
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
            try
            {
                player.Start();
                var shown = Take(output);
                Assert.Contains("[EnemyHealth/m_text: 6 HP]", shown);
                Assert.Contains("[Gold/m_text: 0]", shown);
                Assert.Contains("[Hero(Clone)/nameText: Knight]", shown);
                Assert.Contains("[Hero(Clone)/costText: 3]", shown);

                player.Execute("AttackInput click 3");
                Assert.Contains("[EnemyHealth/m_text: 0 HP]", Take(output));
                player.Execute("wait 2");
                Assert.Matches(@"\[Gold/m_text: [1-9]", Take(output));
                for (var i = 0; i < 2; i++)
                {
                    player.Execute("AttackInput click 3");
                    player.Execute("wait 2");
                }
                Take(output);

                player.Execute("Store openTab HeroesTab");
                player.Execute("HeroShop/Hero EndQuickBuy");
                shown = Take(output);
                Assert.Contains("[Hero(Clone)/buyText: Upgrade]", shown);
                Assert.Contains("[Hero(Clone)/level: 1]", shown);
                Assert.DoesNotContain("Exception", shown);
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
