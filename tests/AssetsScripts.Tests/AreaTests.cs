/*
 * Each test builds the core game from data assets and checks one rule of an area's scripts:
 * quests, restrictions, lightboxes, colours, costs, push notifications, items, chests,
 * achievements, tutorials and input. The Asset, Plain, Set and DataList helpers fill assets and
 * lists, and then a new GameManager is made from the list. Managers are then fetched through
 * ManagerPack, and the test drives Time, update calls and the PlayerLoop frames before asserting.
 * Static state such as Bank.Instance, GameManager.Instance and the static events is shared by all
 * tests. They sit in the "unity" xUnit collection, so they do not run in parallel with one
 * another.
 */
using System.Linq;
using Assets.Scripts.Achievements;
using Assets.Scripts.Achievements.States;
using Assets.Scripts.Balance;
using Assets.Scripts.Balance.EntryTypes;
using Assets.Scripts.Chests;
using Assets.Scripts.EventTracking.Data;
using Assets.Scripts.Items;
using Assets.Scripts.Push;
using Assets.Scripts.Quests;
using Assets.Scripts.Restrictions;
using Assets.Scripts.Restrictions.Types;
using Assets.Scripts.Rewards;
using Assets.Scripts.Rewards.Types;
using Assets.Scripts.Shop;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Quests;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using ShopCost = Dorlezo.Util.ShopCost;
using Time = Dorlezo.Timing.Time;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// The rules of the scripts in each area, run with the core game built from the data assets.
    /// </summary>
    [Collection("unity")]
    public class AreaTests : UnityTest
    {
        /// <summary>
        /// Records the amount of a drop, so a test can read a reward after installing it with
        /// RewardManager.SetDroppers. Its other arguments are ignored, and the callback is never
        /// called.
        /// </summary>
        private class Dropper : Dorlezo.Util.IDropper<Dorlezo.GameMath.BigInteger>
        {
            /// <summary>
            /// Holds the amount of the last DropMulti call, overwriting any earlier one.
            /// </summary>
            public Dorlezo.GameMath.BigInteger Amount;

            public void DropMulti(Dorlezo.GameMath.BigInteger amount, bool instant, string itemID, string itemType, System.Action callback = null)
            {
                Amount = amount;
            }
        }

        /// <summary>
        /// Builds a quest asset in the given group that rewards 10 gold and triggers on killing 5
        /// enemies. The key serves both as the asset's first argument and as its serializationKey.
        /// </summary>
        private static QuestDefinition Quest(string key, QuestGroup group)
        {
            // These 10 gold are the amount the turn-in test expects the dropper to receive.
            var gold = Plain<RewardDefinitionData>("Gold", Plain<GoldRewardData>("value", new UnityBigInteger("10")));
            var reward = Plain<RewardDefinition>("type", Asset<GoldRewardType>("Gold"), "definitionData", gold);
            // The trigger asks for 5 kills; the quest-completion test lowers this to 3 through
            // quest.Trigger.
            return Asset<QuestDefinition>(key, "serializationKey", key, "group", group, "reward", reward,
                "trigger", Asset<EnemiesKilledData>(key, "serializationKey", key, "enemyCount", 5));
        }

        [Fact]
        public void TheDailyQuestAssetHandsTheCoreADrawOfItsQuestsEachDay()
        {
            var list = DataList();
            var daily = Asset<QuestGroup>("daily");
            var quests = new[] { Quest("slay", daily), Quest("hunt", daily), Quest("climb", daily) };
            // The daily group, its pool of three quests and the two-per-day count are set on the
            // list before the GameManager is built from it.
            Set(list.DailyQuests, "group", daily);
            Set(list.DailyQuests, "quests", quests);
            Set(list.DailyQuests, "questsPerDay", 2);
            new GameManager(list, false);

            var manager = ManagerPack.GetManager<QuestManager>();
            var first = manager.Quests.Select(q => q.Data.Definition).ToArray();
            // With questsPerDay at 2, only two of the three pooled quests are handed out.
            Assert.Equal(2, first.Length);
            // Each quest drawn must come from the pool and belong to the "daily" group.
            Assert.All(first, d => Assert.Contains(d, quests));
            Assert.All(first, d => Assert.Equal("daily", d.Group.ID));

            // The next server day the group's quests are replaced by a new draw.
            Time.Init(Time.ServerNow.AddDays(1), 0);
            GameManager.Instance.update();
            // Only the count is checked, so the new draw may repeat quests; a count of 2 rather
            // than 4 shows that the quests were replaced, not added to.
            Assert.Equal(2, manager.Quests.Length);
        }

        [Fact]
        public void ALevelRestrictionPassesAtItsLevelAndReportsOnlyFlips()
        {
            new GameManager(DataList(), false);
            // A level check whose LevelRestriction asks for level 3.
            var check = Plain<RestrictionCheck>("type", RestrictionType.Level, "Level", Plain<LevelRestriction>("value", new LevelSettings { level = 3 }));
            int flips = 0;
            // Counts OnChange calls, so it measures flips in Passed rather than checks made.
            check.OnChange += passed => flips++;

            Assert.False(check.Passed);
            // While the check fails, Reason names the level it needs.
            Assert.Equal("Level 3", check.Reason);
            var levels = ManagerPack.GetManager<LevelManager>();
            // Level 2 is still below 3, so there is no flip and no event.
            levels.DebugChangeLevel(2);
            Assert.Equal(0, flips);
            levels.DebugChangeLevel(3);
            Assert.True(check.Passed);
            // Reaching level 3 flips the check once.
            Assert.Equal(1, flips);
            // The highest level reached counts, not the current one.
            levels.DebugChangeLevel(1);
            Assert.True(check.Passed);
            // Dropping back to level 1 keeps the check passing, so flips stays at 1.
            Assert.Equal(1, flips);
        }

        [Fact]
        public void EverySubscriberOfARestrictionHearsItsFlip()
        {
            new GameManager(DataList(), false);
            var check = Plain<RestrictionCheck>("type", RestrictionType.Level, "Level", Plain<LevelRestriction>("value", new LevelSettings { level = 2 }));
            int first = 0, second = 0;
            check.OnChange += passed => first++;
            // Two handlers on the same event; both must be called once when the check flips.
            check.OnChange += passed => second++;

            // Level 2 meets this check's requirement, so it flips exactly once.
            ManagerPack.GetManager<LevelManager>().DebugChangeLevel(2);
            Assert.Equal(1, first);
            Assert.Equal(1, second);
        }

        [Fact]
        public void ASoloLightboxOpensWhenNoneIsOpen()
        {
            Assets.Scripts.Lightbox.Lightbox lightbox = null;
            Assets.Scripts.Lightbox.LightboxObject menu = null;
            GameObject content = null;
            // The lightbox, its menu and the content are built as a hierarchy: Lightbox, then
            // Menu, then Content. One frame is then run before SoloLightbox is called.
            PlayerLoop.Deferred(() =>
            {
                lightbox = new GameObject("Lightbox").AddComponent<Assets.Scripts.Lightbox.Lightbox>();
                var menuObject = new GameObject("Menu");
                menuObject.transform.SetParent(lightbox.transform, false);
                content = new GameObject("Content");
                content.transform.SetParent(menuObject.transform, false);
                // Content starts inactive, so the final assert proves that opening the menu
                // activated it.
                content.SetActive(false);
                menuObject.AddComponent<CanvasGroup>();
                // The Open animation fires "lightboxShown" at 0.25 seconds into the clip.
                menuObject.AddComponent<Animator>().AddEvent("Open", "lightboxShown", 0.25f);
                menu = menuObject.AddComponent<Assets.Scripts.Lightbox.LightboxObject>();
            });
            PlayerLoop.RunFrame();

            lightbox.SoloLightbox(menu);
            // Running half a second of frames passes the 0.25-second event.
            PlayerLoop.Run(0.5f);
            Assert.True(content.activeSelf);
        }

        // An image's colour offsets are relative to its own colour: blue loses 0.5 and wraps into
        // 0 to 1.
        [Fact]
        public void AColourControllerWrapsALowBlueIntoRange()
        {
            UnityEngine.UI.Image image = null;
            Assets.Scripts.Effects.UIColorController controller = null;
            PlayerLoop.Deferred(() =>
            {
                controller = new GameObject("Slot").AddComponent<Assets.Scripts.Effects.UIColorController>();
                image = controller.gameObject.AddComponent<UnityEngine.UI.Image>();
                image.color = new Color(0.5f, 0.5f, 0.1f);
            });

            controller.SetColor(new Color(0.2f, 0.25f, 0.2f));
            // These comparisons are to 3 decimal places, since float sums are not exact. The
            // expected red of 0.7 is the image's own 0.5 plus the 0.2 passed in.
            Assert.Equal(0.8f, image.color.b, 3);
            Assert.Equal(0.7f, image.color.r, 3);
        }

        [Fact]
        public void AGoldCostIsPaidFromTheBankOnlyWhenAffordable()
        {
            new GameManager(DataList(), false);
            // 30 gold against a price of 25 leaves 5 after paying, which is below the price.
            Bank.Instance.addGold(30);
            ShopCost cost = Asset<GoldCostSerializable>("Price", "gold", new Assets.Scripts.Utilities.Properties.UnityBigInteger("25")).GetCost("Upgrades", "Sword");

            Assert.True(cost.CanAfford);
            bool paid = false;
            // Consume runs the callback once the payment is made, so paid shows that the payment
            // happened.
            cost.Consume(() => paid = true);
            Assert.True(paid);
            Assert.Equal(new Dorlezo.GameMath.BigInteger(5), Bank.Instance.Gold);
            Assert.False(cost.CanAfford);
            // The 25-gold cost compares as greater than its zero cost, which gives 1.
            Assert.Equal(1, cost.Compare(cost.Zero));
        }

        [Fact]
        public void PushNotificationsAreScheduledWhenTheAppLeavesAndReplaceTheirSlot()
        {
            int saves = 0;
            UTNotifications.Manager notifications = null;
            // Each save schedules notification 7 for 9 hours ahead. Its text carries the save
            // count, so the surviving text shows which save made it.
            System.Action save = () =>
            {
                saves++;
                PushNotifications.Instance.Notify(7, new PushNotification("Gold", "waiting " + saves, System.TimeSpan.FromHours(9)));
            };
            // The game scene's reminders of an earlier test are still hooked to the static event.
            typeof(PushNotifications).GetField("OnNotificationsSave", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            PushNotifications.OnNotificationsSave += save;
            try
            {
                PlayerLoop.Deferred(() => new GameObject("Push").AddComponent<PushNotifications>());
                // The notification manager is captured here, after the component is created, for
                // the later asserts.
                notifications = UTNotifications.Manager.Instance;
                PlayerLoop.ApplicationPause(true);
                PlayerLoop.ApplicationPause(false);
                // These three lifecycle events together lead to two saves, as the later assert
                // expects.
                PlayerLoop.ApplicationQuit();
            }
            finally
            {
                // The handler is removed even if a step throws, so later tests don't hear it.
                PushNotifications.OnNotificationsSave -= save;
            }

            Assert.Equal(2, saves);
            var scheduled = notifications.Scheduled.Where(n => n.id == 7).ToList();
            // Both saves used id 7, yet only one is scheduled, so the second replaced the first
            // instead of being added.
            Assert.Single(scheduled);
            Assert.Equal("waiting 2", scheduled[0].text);
        }

        // A modification of a value type that it has no value for (Rational) can't be read, so
        // it is not valid.
        [Fact]
        public void AModificationThatCantBeReadIsNotValid()
        {
            var rational = Plain<ModificationDefinition>("registryValue", Asset<FloatEntry>("test.item", "value", 10f),
                "modificationValueType", RegistryEntryType.Rational, "value", Plain<ModificationValue>("Float", 2f));
            // Reading Value of the Rational type throws, while IsValid reports false instead of
            // throwing.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => ((IModifierDefinition)rational).Value);
            Assert.False(rational.IsValid);
        }

        [Fact]
        public void AnEquippedItemAppliesItsModificationAndCostsWhatItsCostAssetSays()
        {
            var entry = Asset<FloatEntry>("test.item", "value", 10f);
            var hat = Asset<CategoryDefinition>("Hat");
            // This modification multiplies the registry entry's 10 by 2.
            var doubling = Plain<ModificationDefinition>("registryValue", entry, "modification", Modification.Multiply,
                "modificationValueType", RegistryEntryType.Float, "value", Plain<ModificationValue>("Float", 2f));
            // The crown is restricted by the base Sword's restriction, and its shop cost is a
            // 50-gold cost asset.
            var crown = Asset<ItemDefinition>("Crown", "category", hat, "modification", doubling, "restriction", Sword.Restriction,
                "shopCost", Plain<ShopCostAsset>("asset", Asset<GoldCostSerializable>("Price", "gold", new UnityBigInteger("50"))));
            // The entry is put into the data list's registry, so Registry.GetValue can find
            // "test.item" by name.
            var list = DataList(Registry(entry));
            var items = (ItemManagerData)list.Items;
            // The private m_items list is reached by reflection, and a Hat category is added to it
            // with the crown as both its default and its only item.
            Get<ItemManagerData.ReorderableList_CategoryData>(items, "m_items").List.Add(Plain<ItemManagerData.CategoryData>(
                "m_categoryDefinition", hat, "m_defaultItem", crown, "m_items", List<ItemManagerData.CategoryData.ReorderableList_ItemDefinition, ItemDefinition>(crown)));
            new GameManager(list, false);

            // The equipped crown's doubling applies: 10 × 2 = 20.
            Assert.Equal(20f, Dorlezo.Balance.Registry.GetValue<float>("test.item").Value);
            var equipped = ManagerPack.GetManager<ItemManager>().GetEquippedItems();
            Assert.Same(crown, equipped[hat].Definition);
            // The base data's sword stays equipped in the Weapon category beside the new hat.
            Assert.Same(Sword, equipped[Weapon].Definition);
            Assert.Equal("50", crown.Cost.Readable);
            Assert.True(crown.Rewardable);
            // The sword has no cost asset, so its Cost is null.
            Assert.Null(Sword.Cost);
        }

        [Fact]
        public void AnAcceptedQuestCompletesOnItsTriggerAssetsKillsAndPaysItsRewardAsset()
        {
            var list = DataList();
            var daily = Asset<QuestGroup>("daily");
            var quest = Quest("slay", daily);
            // The trigger is lowered to 3 kills, which is also the number of loop rounds below.
            Set(quest.Trigger, "enemyCount", 3);
            Set(list.DailyQuests, "group", daily);
            Set(list.DailyQuests, "quests", new[] { quest });
            Set(list.DailyQuests, "questsPerDay", 1);
            var game = new GameManager(list, false);
            var quests = ManagerPack.GetManager<QuestManager>();
            quests.AcceptQuest(quest);

            float time = 0;
            // Each round clicks once and then runs 20 updates of 0.1 s, which is 2 s of game time.
            // The total time is carried forward, so Time.Update gets both the step and the running
            // sum.
            for (int kills = 0; kills < 3; kills++)
            {
                // This is checked before each kill, after 0, 1 and 2 kills, so the quest must not
                // complete early.
                Assert.NotEqual(QuestState.COMPLETE, quests.Quests[0].Data.State);
                game.playerClicked(true);
                for (int i = 0; i < 20; i++)
                {
                    time += 0.1f;
                    Time.Update(0.1f, time);
                    game.update();
                }
            }
            Assert.Equal(QuestState.COMPLETE, quests.Quests[0].Data.State);

            var dropped = new Dropper();
            // Only the first dropper is installed; the other two are null.
            Dorlezo.Rewards.RewardManager.SetDroppers(dropped, null, null);
            quests.TurnInQuest(quest);
            // The amount dropped is the 10 gold from the quest's reward asset.
            Assert.Equal(new Dorlezo.GameMath.BigInteger(10), dropped.Amount);
        }

        [Fact]
        public void AChestAssetUnlocksAfterItsTimeAndASavedSlotFindsItAgainByGuid()
        {
            // The chest takes Span(1) to unlock, which the assert below checks as one minute.
            var starter = Asset<ChestDefinition>("Starter", "displayName", "Starter", "unlockTime", Span(1));
            var list = DataList();
            Set(list.Chest, "chestSlots", 2);
            Set(list.Chest, "tutorialChest", starter);
            // The starter chest is set as the tutorial chest for a tutorial of length 1, so the
            // first dropped chest is expected to be the starter.
            Set(list.Chest, "tutorialLength", 1);
            var game = new GameManager(list, false);
            var chests = ManagerPack.GetManager<Dorlezo.Chests.ChestManager>();
            chests.TempDropChest();
            var slot = chests.Slots[0];
            chests.StartCountdown(slot);
            Assert.Equal(Dorlezo.Chests.SlotStatus.Unlocking, slot.State.Status);
            // The countdown ends one minute after the current server time.
            Assert.Equal(Time.ServerNow.AddMinutes(1), slot.State.UnlockTime);

            game.saveData(Time.ServerNow);
            // A second GameManager is built from the same list and loads the state saved just
            // before it.
            new GameManager(list, false);
            chests = ManagerPack.GetManager<Dorlezo.Chests.ChestManager>();
            // The slot must resolve to the very same starter asset, not just an equal one.
            Assert.Same(starter, chests.Slots[0].State.ChestDefinition);
            // Two minutes later is past the one-minute unlock, so the next update marks the slot
            // PendingOpen.
            Time.Init(Time.ServerNow.AddMinutes(2), 0);
            GameManager.Instance.update();
            Assert.Equal(Dorlezo.Chests.SlotStatus.PendingOpen, chests.Slots[0].State.Status);
        }

        [Fact]
        public void AGoldAchievementAssetWaitsAtItsGoldAndPaysEachStarInTurn()
        {
            new GameManager(DataList(), false);
            // These are two stars: 10 gold pays 1 premium, and 100 gold pays 5.
            var states = new AchievementState[]
            {
                Asset<GoldAchievement>("Gold10", "minimumGold", new UnityBigInteger("10"), "reward", 1),
                Asset<GoldAchievement>("Gold100", "minimumGold", new UnityBigInteger("100"), "reward", 5),
            };
            var definition = Asset<AchievementDefinition>("Rich", "serializationName", "rich", "states", states);
            // StartStates is called before the definition is loaded by the manager.
            definition.StartStates();
            var manager = ManagerPack.GetManager<Dorlezo.Achievements.AchievementManager>();
            var achievement = manager.LoadDefinition(definition);

            Assert.Equal(Dorlezo.Achievements.AchievementStatus.Progressing, achievement.Status);
            Bank.Instance.addGold(50);
            // 50 gold meets the first star's 10, so the achievement waits to be collected.
            Assert.Equal(Dorlezo.Achievements.AchievementStatus.Waiting, achievement.Status);
            manager.CollectAchievement(achievement);
            // Collecting the first star pays its reward of 1, and the assert counts premium from
            // 0.
            Assert.Equal(1, (int)Bank.Instance.Premium);
            Assert.Equal(Dorlezo.Achievements.AchievementStatus.Progressing, achievement.Status);
            // After collecting, the achievement moves on to the 100-gold star.
            Assert.Equal("Collect 100 gold", achievement.CurrentState.GoalText);
            // 50 more gold brings the total to 100, meeting the second star.
            Bank.Instance.addGold(50);
            manager.CollectAchievement(achievement);
            // Premium is now 1 + 5 = 6, and with no stars left the achievement is complete.
            Assert.Equal(6, (int)Bank.Instance.Premium);
            Assert.Equal(Dorlezo.Achievements.AchievementStatus.Complete, achievement.Status);
        }

        [Fact]
        public void AdvancingATutorialStartsThenCompletesItAndStartsTheTutorialItChains()
        {
            var hero = Asset<TutorialDefinition>("Hero");
            // Tap chains to Hero, so completing Tap starts Hero.
            var tap = Asset<TutorialDefinition>("Tap", "chainTutorial", hero, "blockingTutorial", true);
            var list = DataList();
            Set(list.TutorialTracker, "tutorials", new[] { tap, hero });
            new GameManager(list, false);
            var tracker = ManagerPack.GetManager<Dorlezo.Tutorials.TutorialTracker>();
            TutorialAdvancement advancement = null;
            // Set returns the component it filled, so advancement holds the TutorialAdvancement
            // itself.
            PlayerLoop.Deferred(() => advancement = Set(new GameObject("TapButton").AddComponent<TutorialAdvancement>(), "tutorialDefinition", tap));

            Assert.Equal(Dorlezo.Tutorials.TutorialState.Pending, tracker.GetTutorial(tap).State);
            advancement.Advance();
            Assert.Equal(Dorlezo.Tutorials.TutorialState.Progressing, tracker.GetTutorial(tap).State);
            advancement.Advance();
            Assert.Equal(Dorlezo.Tutorials.TutorialState.Complete, tracker.GetTutorial(tap).State);
            // Completing Tap also puts its chained tutorial, Hero, into progress.
            Assert.Equal(Dorlezo.Tutorials.TutorialState.Progressing, tracker.GetTutorial(hero).State);
            advancement.Advance();
            // A third Advance leaves Tap complete.
            Assert.Equal(Dorlezo.Tutorials.TutorialState.Complete, tracker.GetTutorial(tap).State);
        }

        // A dropped chest flies from where its start mount says; a destroyed collector (or enemy
        // events object) is no longer called by the static events it had joined.
        [Fact]
        public void AChestFliesFromItsMountAndDestroyedObjectsLeaveTheStaticEvents()
        {
            ChestCollector collector = null;
            CanvasMount mount = null;
            int spawns = 0;
            var spawned = new UnityEngine.Events.UnityEvent();
            spawned.AddListener(() => spawns++);
            EnemyEvents events = null;
            PlayerLoop.Deferred(() =>
            {
                collector = new GameObject("Collector").AddComponent<ChestCollector>();
                mount = new GameObject("Start").AddComponent<CanvasMount>();
                ((RectTransform)mount.transform).anchoredPosition = new Vector2(30, 0);
                Set(collector, "start", mount.transform);
                Set(collector, "end", new GameObject("End").transform);
                Set(collector, "speed", new Vector2(0, 1));
                // The enemy events object gets the spawned event, which counts its calls in
                // spawns.
                events = Set(new GameObject("EnemyEvents").AddComponent<EnemyEvents>(), "enemySpawn", spawned);
            });
            PlayerLoop.RunFrame();
            var skeleton = Plain<ChestSkeleton>("asset", ScriptableObject.CreateInstance<SkeletonDataAsset>(), "idleAnimation", "idle");
            var chest = Asset<ChestDefinition>("Wooden", "skeleton", skeleton);

            Dorlezo.Chests.ChestManager.OnChestDropped.Fire(chest);
            // A dropped chest places the collector at the start mount's position.
            Assert.Equal(mount.Position.x, collector.transform.position.x);
            EnemyManager.m_enemy_spawned.Fire(null, 1);
            // The static enemy-spawned event reaches the EnemyEvents object, which raises spawned
            // once.
            Assert.Equal(1, spawns);

            Object.Destroy(collector.gameObject);
            Object.Destroy(events.gameObject);
            // Object.Destroy takes effect at the end of a frame, so a frame is run before the
            // events are fired again.
            PlayerLoop.RunFrame();
            // The collector is moved to 100, so any move made by a later chest drop would change
            // this value.
            collector.transform.position = new Vector3(100, 0, 0);
            Dorlezo.Chests.ChestManager.OnChestDropped.Fire(chest);
            EnemyManager.m_enemy_spawned.Fire(null, 1);
            Assert.Equal(100f, collector.transform.position.x);
            // The count stays at 1, so the destroyed EnemyEvents no longer hears the static event.
            Assert.Equal(1, spawns);
        }

        // Rage is looked up at game start; a touch before that is no swipe.
        [Fact]
        public void ATouchBeforeTheGameStartsIsNoSwipe()
        {
            PlayerLoop.Deferred(() => new GameObject("Swipes").AddComponent<Assets.Scripts.GameInput.SwipeRecognizer>());
            PlayerLoop.RunFrame();
            // The log is emptied first, so only lines written during the tap's frame are checked.
            PlayerLoop.TakeLog();
            PlayerLoop.Tap(Vector2.zero);
            PlayerLoop.RunFrame();
            // A failed lookup would show up as a logged line starting with "Exception"; none may
            // appear.
            Assert.DoesNotContain(PlayerLoop.TakeLog(), line => line.StartsWith("Exception"));
        }
    }
}
