/*
 * Runs the Unity player scripts in this process, sending commands through Execute and reading what
 * they print from a StringWriter. One test instead starts the built player as a separate process
 * through DeveloperTests.RunBuiltPlayer, so it can wait on a printed cue. Take returns the text
 * printed since the last call and then empties the writer, so each assertion sees only what the
 * commands just before it printed. Dispose resets the static PlayerLoop and deletes the test's
 * prefs file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
            // PlayerLoop is static, so it is reset here, before the next test builds its player.
            PlayerLoop.Reset();
            File.Delete(prefs);
        }

        [Fact]
        public void TapsKillEnemiesWhoseGoldIsCollectedAndBuysAHero()
        {
            var output = new StringWriter();
            // Port 0 and a fixed seed, as the built-player runs use; the starting enemy, gold and
            // Knight are what this start shows.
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
                // The two seconds of waiting let the dropped gold reach the counter; the pattern
                // only asks for gold above zero.
                Assert.Matches(@"\[Gold/m_text: [1-9]", Take(output));
                // Two more kills gather gold for the Knight, who costs 3 here. The Take that
                // follows empties the output, so the purchase is checked on its own text.
                for (var i = 0; i < 2; i++)
                {
                    player.Execute("AttackInput click 3");
                    player.Execute("wait 2");
                }
                Take(output);

                player.Execute("Store openTab HeroesTab");
                player.Execute("HeroShop/Hero EndQuickBuy");
                shown = Take(output);
                // The button now reads Upgrade and the hero shows level 1, which shows the Knight
                // was bought.
                Assert.Contains("[Hero(Clone)/buyText: Upgrade]", shown);
                Assert.Contains("[Hero(Clone)/level: 1]", shown);
                Assert.DoesNotContain("Exception", shown);
            }
            finally
            {
                player.Stop();
            }
        }

        // A level loads its enemies anew: those of the level before are destroyed, and only the
        // one shown stays under the loader.
        [Fact]
        public void ALevelLoadDestroysTheEnemiesOfTheLevelBefore()
        {
            ServerTests.ForgetHandlers();
            var output = new StringWriter();
            // DebugBuild makes this a development build, which has the Developer commands used
            // below.
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1, DebugBuild = true });
            try
            {
                player.Start();
                player.Execute("AttackInput click 3");
                player.Execute("wait 1");
                player.Execute("Developer ChangeLevel 1");
                player.Execute("wait 1");
                var loader = UnityEngine.Object.FindObjectsOfType<Assets.Scripts.Sets.EnemyLoader>()[0].transform;
                // Counts the enemy clones under the first EnemyLoader found: exactly one should
                // remain, and it should be active.
                var enemies = Enumerable.Range(0, loader.childCount).Select(loader.GetChild).Where(t => t.name == "Enemy(Clone)").ToList();
                Assert.Single(enemies);
                Assert.True(enemies[0].gameObject.activeSelf);
                Assert.DoesNotContain("Exception", Take(output));
            }
            finally
            {
                player.Stop();
            }
        }

        // Leaving the app schedules the next tournament's reminder (20) at the time the server
        // names, one day after the event that runs now; coming back cancels it.
        [Fact]
        public void LeavingTheAppSchedulesTheNextTournamentAndComingBackCancelsIt()
        {
            // The run waits 3 s, leaves, then waits until the reminder has been printed before it
            // sends return; RunBuiltPlayer keeps the game running until that cue appears.
            var output = DeveloperTests.RunBuiltPlayer(prefs, "wait 3\nleave\nwait 1\n#until Notification 20 scheduled\nreturn\n");

            // Only text after the echo of leave is searched, so the schedule line found must have
            // followed leaving the app.
            var left = output.Substring(output.IndexOf("> leave", StringComparison.Ordinal));
            var scheduled = Regex.Match(left, @"Notification 20 scheduled for ([\d-]+ [\d:]+): Tournament");
            Assert.True(scheduled.Success, left);
            var time = DateTime.ParseExact(scheduled.Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The time is local and printed after the fact, so it must fall within the two minutes
            // up to one day from now.
            Assert.InRange(time, DateTime.Now.AddDays(1).AddMinutes(-2), DateTime.Now.AddDays(1));
            Assert.Contains("Notification 20 cancelled", left.Substring(left.IndexOf("> return", StringComparison.Ordinal)));
        }

        /// <summary>
        /// The text is read before the builder is cleared, so nothing printed in between is lost,
        /// and the next Take starts empty.
        /// </summary>
        private static string Take(StringWriter output)
        {
            var text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
