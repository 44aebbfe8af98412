/*
 * Drives one player run through the dungeon: it opens the dungeon and enters it, attacks until the
 * completion banner is written, then checks the output for that banner and for no exception.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Player.Tests
{
    public class StatsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh prefs file named with a new GUID, so saved progress
        /// never carries over; Dispose deletes it.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-stats-" + Guid.NewGuid() + ".json");

        public StatsTests()
        {
            ServerTests.ForgetHandlers();
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            ServerTests.ForgetHandlers();
            File.Delete(prefs);
        }

        // The dungeon's bubble opens its menu, whose button enters it; beating its last boss
        // completes it, and the completion reaches the menu, which shows the intro.
        [Fact]
        public void CompletingTheDungeonShowsChallengeCompleted()
        {
            var output = new StringWriter();
            var player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
            try
            {
                player.Start();
                player.Execute("wait 3");
                // Drops the startup output so the asserts below see only what the dungeon steps
                // print.
                output.GetStringBuilder().Clear();
                player.Execute("DungeonBubble click");
                player.Execute("wait 1");
                player.Execute("EnterDungeon click");
                Assert.Contains("[Banner/IntroTitle: Challenge Started]", output.ToString());
                // Up to ten rounds of a one-second wait and an attack command, stopping early once
                // the output holds the completion text.
                for (var i = 0; i < 10 && !output.ToString().Contains("Challenge Completed"); i++)
                {
                    player.Execute("wait 1");
                    player.Execute("AttackInput click 40");
                }
                Assert.Contains("[Banner/IntroTitle: Challenge Completed]", output.ToString());
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                // Stops the player even when an assert fails.
                player.Stop();
            }
        }
    }
}
