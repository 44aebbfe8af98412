/*
 * Runs the game scene in this process through UnityPlayer: commands go in with Execute, and what
 * the scene prints collects in a StringWriter that Take empties, so each assertion sees only the
 * output since the last Take. Each test gets its own prefs file and seed 1. The constructor and
 * Dispose both clear the core's static handlers through ServerTests.ForgetHandlers, so one test's
 * hooks don't carry over into the next. The first test follows quest points through the quest
 * manager's event; the second checks the order of the tutorials.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dorlezo.Management;
using Dorlezo.Quests;
using UnityEngine;
using Xunit;

namespace Player.Tests
{
    /// <summary>
    /// The quest log's buttons and the tutorials, through the game scene as the player builds it.
    /// </summary>
    public class QuestsTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-quests-" + Guid.NewGuid() + ".json");
        private readonly StringWriter output = new StringWriter();
        private readonly UnityPlayer player;

        public QuestsTests()
        {
            // Cleared before the player is built, so the scene hooks its objects as on a fresh run
            // of the app.
            ServerTests.ForgetHandlers();
            // The input reader is empty, so commands come only through Execute; seed 1 keeps the
            // random choices the same on every run.
            player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
        }

        public void Dispose()
        {
            player.Stop();
            // Reset after Stop, so the next test's scene starts on an empty loop.
            PlayerLoop.Reset();
            ServerTests.ForgetHandlers();
            File.Delete(prefs);
        }

        // The day's three quests are accepted with the three quest points, each once; beating the
        // first level completes the level or boss quest among them, which is turned in once for its
        // reward and can't be abandoned then.
        [Fact]
        public void AQuestIsAcceptedCompletedAndTurnedInOnce()
        {
            player.Start();
            // Takes the first word of each line of the Quests text as a quest key.
            var keys = Regex.Match(Take(), @"\[Quests/Text: ([^\]]*)\]").Groups[1].Value.Split('\n').Select(line => line.Split(' ')[0]).ToList();
            var points = new List<int>();
            // Subscribed after Start, so only the changes made by the commands below are recorded.
            ManagerPack.GetManager<QuestManager>().OnQuestPointChange.Event += points.Add;
            foreach (var key in keys)
                player.Execute("Quests Accept " + key);
            // A second accept of the same quest must fail and must not spend a point: the three
            // accepts alone give 2, 1, 0.
            player.Execute("Quests Accept " + keys[0]);
            Assert.Equal(new[] { 2, 1, 0 }, points);
            var accepted = Take();
            Assert.Contains("Quest '" + keys[0] + "' can't be accepted now", accepted);
            Assert.Contains(string.Join("\n", keys.Select(key => key + " ACCEPTED 0")), accepted);

            // Taps and waits until the first level is beaten, which completes whichever of climber
            // or boss-hunter was drawn among the day's quests.
            for (var i = 0; i < 9; i++)
            {
                player.Execute("AttackInput click 3");
                player.Execute("wait 2");
            }
            player.Execute("AttackInput click 30");
            player.Execute("wait 3");
            var shown = Take();
            var done = keys.Contains("climber") ? "climber" : "boss-hunter";
            Assert.Contains(done + " COMPLETE 1", shown);
            // The last gold shown before turning in; the climber reward must raise it by 100.
            var gold = int.Parse(Regex.Matches(shown, @"\[Gold/m_text: (\d+)\]").Last().Groups[1].Value);

            player.Execute("Quests TurnIn " + done);
            player.Execute("wait 3");
            shown = Take();
            Assert.Contains(done + " TURNED_IN 1", shown);
            Assert.Contains(done == "climber" ? "[Gold/m_text: " + (gold + 100) + "]" : "[Cards/m_relic_display: 10]", shown);

            // A second turn-in must pay nothing, neither gold nor relics.
            player.Execute("Quests TurnIn " + done);
            player.Execute("wait 3");
            shown = Take();
            Assert.Contains("Quest '" + done + "' is not complete", shown);
            Assert.DoesNotContain("[Gold/m_text:", shown);
            Assert.DoesNotContain("[Cards/m_relic_display:", shown);
            player.Execute("Quests Abandon " + done);
            Assert.Contains("Quest '" + done + "' can't be abandoned now", Take());
            // Neither the turn-ins nor the refused abandon changed the points.
            Assert.Equal(new[] { 2, 1, 0 }, points);
        }

        // The Tap tutorial's text shows at start; gold gained before the first tap (the daily
        // reward's) doesn't start the Hero tutorial over it. The first tap completes Tap, the Hero
        // tutorial follows and the first hero bought completes it.
        [Fact]
        public void ATapCompletesTheTapTutorialAndTheFirstHeroTheHeroTutorial()
        {
            player.Start();
            Assert.Contains("[TutorialPointer/Description: Tap the enemy to attack it.]", Take());
            player.Execute("wait 3");
            // The daily reward gives 100 gold before any tap, which must not start the Hero
            // tutorial.
            player.Execute("Lightbox showNext DailyRewards");
            player.Execute("wait 1");
            player.Execute("DailyRewards/checkInButton click");
            player.Execute("wait 3");
            player.Execute("Lightbox Close");
            player.Execute("wait 1");
            var shown = Take();
            Assert.Contains("[Gold/m_text: 100]", shown);
            Assert.DoesNotContain("Heroes attack on their own", shown);

            player.Execute("AttackInput click");
            player.Execute("wait 2");
            shown = Take();
            Assert.Contains("tutorial-complete {tutorial=Tap", shown);
            Assert.Contains("[TutorialPointer/Description: Heroes attack on their own. Open the hero shop and hire one.]", shown);
            Assert.DoesNotContain("tutorial=Hero", shown);
            Assert.DoesNotContain("Exception", shown);

            // Buying the first hero is what completes the Hero tutorial.
            player.Execute("Store openTabIfClosed HeroesTab");
            player.Execute("HeroShop/Hero EndQuickBuy");
            shown = Take();
            Assert.Contains("[Hero(Clone)/level: 1]", shown);
            Assert.Contains("tutorial-complete {tutorial=Hero", shown);
        }

        /// <summary>
        /// Returns everything printed since the last call and empties the writer.
        /// </summary>
        private string Take()
        {
            var text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
