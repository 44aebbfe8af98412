using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Shop.Items.HeroItems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Xunit;

namespace Player.Tests
{
    // The shop's jobs through the game scene as the player builds it.
    public class ShopTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-shop-" + Guid.NewGuid() + ".json");
        private readonly StringWriter output = new StringWriter();
        private UnityPlayer player;

        public ShopTests()
        {
            ServerTests.ForgetHandlers();
        }

        public void Dispose()
        {
            if (player != null)
                player.Stop();
            PlayerLoop.Reset();
            ServerTests.ForgetHandlers();
            File.Delete(prefs);
        }

        // The Sword (50 gold, tap damage x2) is bought through the confirmation dialog and equipped:
        // a tap then deals 3 instead of 2 (a critical hit doubles it).
        [Fact]
        public void AnItemBoughtThroughTheConfirmationDialogChangesTapDamage()
        {
            Start(true);
            player.Execute("Developer Gold");
            player.Execute("Lightbox showNext PlayerShop");
            player.Execute("wait 1");
            player.Execute("itemParent/Item#2 Purchase");
            Assert.Contains("[Panel/Message: Please confirm that you want to spend 50 Gold on the item 'Sword']", Take());

            player.Execute("Confirm click");
            Assert.Contains("[Gold/m_text: 50]", Take());
            player.Execute("itemParent/Item#2 Equip");
            Assert.Contains("[Bonuses/Bonus1: +100.00 % Tap damage multiplier]", Take());
            player.Execute("AttackInput click");
            var shown = Take();
            // 3 of its 6 HP, or all 6 with a critical hit (without the Sword: 2, or 4).
            Assert.Matches(@"\[EnemyHealth/m_text: [03] HP\]", shown);
            Assert.DoesNotContain("Exception", shown);
        }

        // A gem pack whose payment the test approves: the store's receipt is validated and the
        // pack's gems are paid.
        [Fact]
        public void AnApprovedGemPackIsValidatedAndPaysItsGems()
        {
            Start(false);
            StandInStore.Approve("gems_550");
            player.Execute("Store openTabIfClosed GemsTab");
            player.Execute("GemShop/Gems550/buyButton click");
            player.Execute("wait 1");
            var shown = Take();
            Assert.Contains("[Gems550(Clone)/costText: $4.99]", shown);
            Assert.Contains("Valid Receipt: gems_550", shown);
            Assert.Contains("[HUD/Gems: 550]", shown);
        }

        // The gem popup closes the open store and reopens it as it closes; with the store closed it
        // leaves it closed.
        [Fact]
        public void TheGemPopupReopensTheStoreOnlyIfItWasOpen()
        {
            Start(false);
            var store = UnityEngine.Object.FindObjectsOfType<Assets.Scripts.UI.Store.TabbedShop>()[0];
            foreach (var command in new[] { "Store openTabIfClosed HeroesTab", "GemPopup Open", "GemPopup Close" })
                Run(command);
            Assert.False(store.Closed);
            foreach (var command in new[] { "Store openTab HeroesTab", "GemPopup Open", "GemPopup Close" })
                Run(command);
            Assert.True(store.Closed);
        }

        private void Run(string command)
        {
            player.Execute(command);
            player.Execute("wait 1");
        }

        // The rate button pays its gems once; pressed again it only opens the store page.
        [Fact]
        public void RatingTheGamePaysItsGemsOnce()
        {
            Start(false);
            player.Execute("RateGame click");
            Assert.Contains("[HUD/Gems: 10]", Take());
            player.Execute("RateGame click");
            var shown = Take();
            Assert.DoesNotContain("rate game", shown);
            Assert.DoesNotContain("[HUD/Gems: 20]", shown);
        }

        // The Archer's card flashes as he is bought; the Sword bought while it flashes leaves too
        // little gold for his next level: his icon gets its own colour back.
        [Fact]
        public void AnItemThatCantBeAffordedMidFlashGetsItsIconColourBack()
        {
            Start(true);
            player.Execute("Developer Gold");
            player.Execute("Store openTabIfClosed HeroesTab");
            player.Execute("HeroShop/Hero EndQuickBuy");
            var archer = UnityEngine.Object.FindObjectsOfType<HeroItemSlot>().Single(h => h.Name == "Archer");
            var icon = (Image)archer.GetType().BaseType.BaseType.GetField("icon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(archer);
            var colour = icon.color;
            player.Execute("HeroShop/Hero#2 EndQuickBuy");
            player.Execute("wait 0.3");
            player.Execute("Lightbox showNext PlayerShop");
            player.Execute("itemParent/Item#2 Purchase");
            player.Execute("Confirm click");
            Assert.Contains("[Gold/m_text: 17]", Take());
            player.Execute("wait 2");
            Assert.Equal(colour, icon.color);
        }

        // A sale that runs out while the gem packs show ends its countdown there.
        [Fact]
        public void AnExpiredSaleEndsItsCountdown()
        {
            var data = Path.Combine(Path.GetTempPath(), "dorlezo-sale-" + Guid.NewGuid() + ".json");
            File.WriteAllText(data, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "serverdata.json")).Replace("\"duration\": 86400", "\"duration\": 5"));
            try
            {
                Start(false, data);
                player.Execute("wait 2");
                player.Execute("Store openTabIfClosed GemsTab");
                Assert.Contains("[Gems100(Clone)/SaleTimer: ", Take());
                var shown = "";
                for (var i = 0; i < 15 && !shown.Contains("expiring: sale-1"); i++)
                {
                    player.Execute("wait 1");
                    shown += Take();
                }
                Assert.Contains("expiring: sale-1", shown);
                player.Execute("wait 3");
                Assert.DoesNotContain("SaleTimer", Take());
            }
            finally
            {
                File.Delete(data);
            }
        }

        private void Start(bool debugBuild, string serverData = null)
        {
            player = new UnityPlayer(new StringReader(""), output, new PlayerSettings { PrefsFile = prefs, ServerPort = 0, Seed = 1, DebugBuild = debugBuild, ServerData = serverData });
            player.Start();
            player.Execute("wait 1");
        }

        private string Take()
        {
            var text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
