using System;
using System.IO;
using Xunit;

namespace Player.Tests
{
    // The heroes, through the built player run as the README says, in its own process (a fresh start
    // of the scripts, as each play in Unity is).
    public class HeroesTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-heroes-" + Guid.NewGuid() + ".json");

        public void Dispose()
        {
            File.Delete(prefs);
        }

        // The Archer is bought after the Knight; his arrows fly from his FIRE bone and strike the
        // enemy where they land, with the strike effect of their pool.
        [Fact]
        public void ARangedHeroBoughtDamagesTheEnemy()
        {
            var output = DeveloperTests.RunBuiltPlayer(prefs, "Developer Gold\nStore openTabIfClosed HeroesTab\nHeroShop/Hero EndQuickBuy\nHeroShop/Hero#2 EndQuickBuy\nwait 10\n", "--debug", "--seed", "1");

            // 100 gold, less 3 for the Knight and 30 for the Archer.
            Assert.Contains("[Gold/m_text: 67]", output);
            // The Knight alone (2 a second) takes three of the 6 HP enemies in that time, up to
            // stage 4; the Archer's arrows take two more.
            Assert.Contains("[Stage/stageNumerator: 6]", output.Substring(output.IndexOf("> wait 10", StringComparison.Ordinal)));
            Assert.DoesNotContain("Exception", output);
        }
    }
}
