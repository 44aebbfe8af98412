using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Player.Tests
{
    public class HeroesTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-heroes-" + Guid.NewGuid() + ".json");

        public void Dispose()
        {
            PlayerLoop.Reset();
            File.Delete(prefs);
        }

        // The Archer is bought after the Knight; his arrows fly from his FIRE bone and strike the
        // enemy where they land, with the strike effect of their pool.
        [Fact]
        public void ARangedHeroBoughtDamagesTheEnemy()
        {
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1, DebugBuild = true });
            try
            {
                player.Start();
                foreach (var command in new[] { "Developer Gold", "Store openTabIfClosed HeroesTab", "HeroShop/Hero EndQuickBuy", "HeroShop/Hero#2 EndQuickBuy" })
                    player.Execute(command);
                var shown = output.ToString();
                // 100 gold, less 3 for the Knight and 30 for the Archer.
                Assert.Contains("[Gold/m_text: 67]", shown);
                output.GetStringBuilder().Clear();

                player.Execute("wait 10");
                shown = output.ToString();
                // The Knight alone (2 a second) takes three of the 6 HP enemies in that time, up
                // to stage 4; the Archer's arrows take two more.
                Assert.Contains("[Stage/stageNumerator: 6]", shown);
                Assert.DoesNotContain("Exception", shown);
            }
            finally
            {
                player.Stop();
            }
        }
    }
}
