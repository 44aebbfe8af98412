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
            ServerTests.ForgetHandlers();
            player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1 });
        }

        public void Dispose()
        {
            player.Stop();
            PlayerLoop.Reset();
            ServerTests.ForgetHandlers();
            File.Delete(prefs);
        }

        // The day's three quests are accepted with the three quest points; beating the first level
        // completes the level or boss quest among them, which is turned in once for its reward.
        [Fact]
        public void AQuestIsAcceptedCompletedAndTurnedInOnce()
        {
            player.Start();
            var keys = Regex.Match(Take(), @"\[Quests/Text: ([^\]]*)\]").Groups[1].Value.Split('\n').Select(line => line.Split(' ')[0]).ToList();
            var points = new List<int>();
            ManagerPack.GetManager<QuestManager>().OnQuestPointChange.Event += points.Add;
            foreach (var key in keys)
                player.Execute("Quests Accept " + key);
            Assert.Equal(new[] { 2, 1, 0 }, points);
            Assert.Contains(string.Join("\n", keys.Select(key => key + " ACCEPTED 0")), Take());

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
            var gold = int.Parse(Regex.Matches(shown, @"\[Gold/m_text: (\d+)\]").Last().Groups[1].Value);

            player.Execute("Quests TurnIn " + done);
            player.Execute("wait 3");
            shown = Take();
            Assert.Contains(done + " TURNED_IN 1", shown);
            Assert.Contains(done == "climber" ? "[Gold/m_text: " + (gold + 100) + "]" : "[Cards/m_relic_display: 10]", shown);

            player.Execute("Quests TurnIn " + done);
            player.Execute("wait 3");
            shown = Take();
            Assert.Contains("Quest '" + done + "' is not complete", shown);
            Assert.DoesNotContain("[Gold/m_text:", shown);
            Assert.DoesNotContain("[Cards/m_relic_display:", shown);
        }

        // The Tap tutorial's text shows at start and a tap completes it; the Hero tutorial follows
        // and the first hero bought completes it.
        [Fact]
        public void ATapCompletesTheTapTutorialAndTheFirstHeroTheHeroTutorial()
        {
            player.Start();
            Assert.Contains("[TutorialPointer/Description: Tap the enemy to attack it.]", Take());

            player.Execute("AttackInput click 3");
            var shown = Take();
            Assert.Contains("tutorial-complete {tutorial=Tap", shown);
            Assert.Contains("[TutorialPointer/Description: Heroes attack on their own. Open the hero shop and hire one.]", shown);
            player.Execute("wait 2");
            for (var i = 0; i < 2; i++)
            {
                player.Execute("AttackInput click 3");
                player.Execute("wait 2");
            }
            Assert.DoesNotContain("tutorial=Hero", Take());

            player.Execute("Store openTabIfClosed HeroesTab");
            player.Execute("HeroShop/Hero EndQuickBuy");
            shown = Take();
            Assert.Contains("[Hero(Clone)/level: 1]", shown);
            Assert.Contains("tutorial-complete {tutorial=Hero", shown);
        }

        private string Take()
        {
            var text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
