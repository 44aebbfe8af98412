using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Player.Tests
{
    // The pickups, through the built player run as the README says, each test in its own process (a
    // fresh start of the scripts, as each play in Unity is), fed one command at a time.
    public class PickupsTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-pickups-" + Guid.NewGuid() + ".json");
        private readonly Process player;

        public PickupsTests()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            foreach (var arg in new[] { "--prefs", prefs, "--port", "0" })
                start.ArgumentList.Add(arg);
            player = Process.Start(start);
            player.ErrorDataReceived += (sender, e) => { };
            player.BeginErrorReadLine();
        }

        public void Dispose()
        {
            player.StandardInput.Close();
            player.StandardOutput.ReadToEnd();
            player.WaitForExit(60000);
            player.Dispose();
            File.Delete(prefs);
        }

        [Fact]
        public void ATappedCarrierDropsAChestThatPaysItsPickup()
        {
            var shown = Catch("[PickupStatus/Description: 5 Gems]");
            Assert.Matches(@"\[PickupStatus/Time: \ds\]", shown);
            shown = Play("wait 3");
            Assert.Contains("[HUD/Gems: 5]", shown);
            Assert.DoesNotContain("Exception", shown);
        }

        [Fact]
        public void TheAdPickupPaysOnceTheAdIsConfirmed()
        {
            Assert.Contains("[AdDialog/RewardAmount: ", Catch("[AdDialog/RewardName: Gold Rush?]"));
            var shown = Play("AdDialog/Watch click") + Play("wait 1");
            Assert.Contains("Ad rewardedVideo: Finished", shown);
            Assert.Matches(@"\[PickupStatus/Description: \d+ Gold\]", shown);
            shown = Play("wait 3");
            Assert.Matches(@"\[Gold/m_text: [1-9]", shown);
            Assert.DoesNotContain("Exception", shown);
        }

        // Taps each carrier as it comes (every 60-120 s) and then its chest, until a chest shows what
        // is looked for: a chest pays Gems, or offers Gold Rush for an ad (declined here), at random.
        private string Catch(string wanted)
        {
            for (var chests = 0; chests < 16; chests++)
            {
                var tapped = false;
                for (var wait = 0; wait < 15 && !tapped; wait++)
                {
                    Play("wait 10");
                    tapped = !Play("PickupCarrier click").Contains("Error:");
                }
                Assert.True(tapped, "No carrier came.");
                var shown = Play("PickupChest click") + Play("wait 1");
                Assert.DoesNotContain("Exception", shown);
                if (shown.Contains(wanted))
                    return shown;
                if (shown.Contains("[AdDialog/RewardName: "))
                    Play("AdDialog/Cancel click");
            }
            throw new InvalidOperationException("No chest paid " + wanted);
        }

        // Plays one command and returns what it printed (up to the echo of a one-frame wait after it).
        private string Play(string command)
        {
            player.StandardInput.WriteLine(command);
            player.StandardInput.WriteLine("wait 0");
            player.StandardInput.Flush();
            var shown = new StringBuilder();
            string line;
            while ((line = player.StandardOutput.ReadLine()) != null && line != "> wait 0")
                shown.AppendLine(line);
            return shown.ToString();
        }
    }
}
