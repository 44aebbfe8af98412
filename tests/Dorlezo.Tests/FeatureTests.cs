/*
 * Drives quests, the card tree, chests, achievements, tutorials, daily rewards, dungeons and event
 * triggers through a real GameManager built from hand-made settings. Game fills the registry, lets
 * a test plug its own settings into GameData before the GameManager is built, and then routes
 * premium drops to the premium dropper, whose total Paid reports. Frames advances Timing.Time in
 * fixed steps with one update each; Kill taps once and runs one second per enemy, and
 * CompleteLevel kills until the current level changes. A save followed by another Game call
 * reloads from the per-instance prefs file the constructor sets up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorlezo.Achievements;
using Dorlezo.Analysis;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.Chests;
using Dorlezo.DailyRewards;
using Dorlezo.EventTracking;
using Dorlezo.EventTracking.Triggers;
using Dorlezo.GameMath;
using Dorlezo.LevelSetRewards;
using Dorlezo.Levels;
using Dorlezo.Levels.Dungeons;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerCards;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using Dorlezo.Tutorials;
using NordeVex.Encryption;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Tests
{
    public class QuestSettings : Settings, IQuestManagerData
    {
        /// <summary>
        /// One reset time, six hours into the day.
        /// </summary>
        public TimeSpan[] DailyPointResetTimes { get { return new[] { TimeSpan.FromHours(6) }; } }
    }

    public class Group : IQuestGroup
    {
        public string ID { get; set; }
    }

    public class DailyQuestSettings : Settings, IDailyQuestData
    {
        /// <summary>
        /// Settable; the tests pass their own daily group, whose ID matches this default.
        /// </summary>
        public IQuestGroup Group { get; set; } = new Group { ID = "daily" };
        public IQuestDefinition[] Quests { get; set; } = new IQuestDefinition[0];
        /// <summary>
        /// One daily quest is handed out per day.
        /// </summary>
        public int QuestsPerDay { get { return 1; } }
    }

    public class QuestDef : IQuestDefinition
    {
        public string SerializationKey { get; set; }
        public IQuestGroup Group { get; set; }
        public IEventTriggerData Trigger { get; set; }
        public IRewardDefinition Reward { get; set; }
    }

    public class Trigger : IEventTriggerData
    {
        public string SerializationKey { get { return "trigger"; } }
        public float PollingPeriod { get { return 0; } }
        /// <summary>
        /// A trigger concludes after one count unless a test raises the maximum.
        /// </summary>
        public int MaximumTriggers { get; set; } = 1;
        public bool DifficultyAffectsTriggerCount { get; set; }
        public bool MaxLevelRequired { get; set; }
        public float Difficulty { get; set; }
        public bool IsAvailable() { return true; }
    }

    public class KillTrigger : Trigger, IEnemiesKilledData
    {
        /// <summary>
        /// Kills needed per count.
        /// </summary>
        public int EnemyCount { get; set; }
        public bool MustBeSuperLoot { get { return false; } }
    }

    public class LevelTrigger : Trigger, ILevelBeatenData
    {
        /// <summary>
        /// One beaten level per count.
        /// </summary>
        public int LevelCount { get { return 1; } }
    }

    public class BossTrigger : Trigger, IBossKilledData { }

    public class CleanBossTrigger : Trigger, IConditionalBossKilledData
    {
        public bool WithoutAbilities { get { return false; } }
        /// <summary>
        /// Only boss kills without player attacks count; these tests kill by tapping, so it never
        /// fires in them.
        /// </summary>
        public bool WithoutPlayerAttack { get { return true; } }
        public bool WithoutHeros { get { return false; } }
    }

    public class TutorialSettings : Settings, ITutorialTrackerData
    {
        public ITutorialDefinition[] Tutorials { get; set; } = new ITutorialDefinition[0];
    }

    public class TutorialDef : ITutorialDefinition
    {
        public string Key { get; set; }
        public bool StartImmediately { get; set; }
        public IEventTriggerData StartTrigger { get; set; }
        public ITutorialDefinition ChainTutorial { get; set; }
        public bool BlockingTutorial { get; set; }
        public string Title { get { return Key; } }
        public string Description { get { return Key; } }
    }

    /// <summary>
    /// Opening early costs 2 premium per started 5 minutes.
    /// </summary>
    public class ChestSettings : Settings, IChestManagerData, IChestData
    {
        public int ChestSlots { get; set; }
        /// <summary>
        /// The settings object serves as its own chest data.
        /// </summary>
        public IChestData ChestData { get { return this; } }
        public IChestDefinition[] Chests { get; set; } = new IChestDefinition[0];
        public IChestDefinition TutorialChest { get; set; }
        public int TutorialLength { get; set; }
        public TimeSpan ChestDropTime { get; set; }
        /// <summary>
        /// Opening early costs 2 per started 5 minutes: a fresh chest, 10 minutes from unlocked,
        /// costs 4; with 4 minutes left it costs 2.
        /// </summary>
        public int CostPeriodMinutes { get { return 5; } }
        public int CostPerPeriod { get { return 2; } }
    }

    public class ChestDef : Named, IChestDefinition, ILevelSetRewardDefinition
    {
        public string DisplayName { get { return GUID; } }
        public float Weight { get { return 1; } }
        public float PrestigeWeight { get { return 1; } }
        public TimeSpan UnlockTime { get { return TimeSpan.FromMinutes(10); } }
        /// <summary>
        /// Each chest is its own only level-set reward, paying Reward.
        /// </summary>
        public ILevelSetRewardDefinition[] Rewards { get { return new ILevelSetRewardDefinition[] { this }; } }
        public bool Free { get; set; }
        public IRewardDefinition Reward { get; set; }
        public float ChooseWeight { get { return 1; } }
    }

    public class GoldTier : IAchievementState
    {
        public event Action OnProgress
        {
            // Progress subscriptions go straight to the Bank's static gold balance event.
            add { Bank.m_gold_balance_change.StrippedEvent += value; }
            remove { Bank.m_gold_balance_change.StrippedEvent -= value; }
        }
        public BigInteger Goal;
        public string GoalText { get { return "Gold"; } }
        public float Progress { get { return (float)(Bank.Instance.Gold.Value / Goal.Value); } }
        public string ProgressText { get { return Bank.Instance.Gold.ToString(); } }
        public int Reward { get; set; }
        /// <summary>
        /// Reached once the bank holds at least Goal gold.
        /// </summary>
        public bool Evaluate() { return Bank.Instance.Gold >= Goal; }
    }

    public class AchievementDef : IAchievementDefinition
    {
        public string Name { get { return "Hoarder"; } }
        public string SerializationName { get { return "hoarder"; } }
        public string Description { get { return Name; } }
        public IAchievementState[] States { get; set; }
    }

    public class CardDef : ICardData, ILevelableModifierDefinition
    {
        public string CardKey { get; set; }
        /// <summary>
        /// At most 2 levels; the card is its own only modifier and adds to test.card.
        /// </summary>
        public int MaxLevel { get { return 2; } }
        public Rational ScalingCoeff { get { return new Rational(1, 1); } }
        public double ScalingPow { get { return 1; } }
        public ILevelableModifierDefinition[] Modifications { get { return new ILevelableModifierDefinition[] { this }; } }
        public string RegistryValue { get { return "test.card"; } }
        public string ReadableName { get { return CardKey; } }
        public float ScalingValue { get { return 1; } }
        public float ScalingStart { get { return 1; } }
        public float ScalingOffset { get { return 0; } }
        public Modification Modification { get { return Modification.Add; } }
    }

    public class DailyRewardDef : IDailyRewardDefinition
    {
        public IRewardDefinition Reward { get; set; }
    }

    public class DungeonDef : IDungeonData
    {
        /// <summary>
        /// Each dungeon is a plain Dungeon for the given level number.
        /// </summary>
        public Level createDungeon(int level_number) { return new Dungeon(level_number); }
        public IRewardDefinition[] Rewards { get; set; }
    }

    /// <summary>
    /// Quests, the card tree, chests, achievements, tutorials, daily rewards and dungeons, driven
    /// through the core GameManager.
    /// </summary>
    [Collection("game")]
    public class FeatureTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance; set as DORLEZO_PLAYERPREFS in the constructor and deleted in
        /// Dispose.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-features-" + Guid.NewGuid() + ".json");
        /// <summary>
        /// Receives every premium drop from rewards; it outlives reloads within a test, so Paid
        /// sums across them.
        /// </summary>
        private readonly Dropper<ProtectedInt> premium = new Dropper<ProtectedInt>();
        /// <summary>
        /// The daily group the tests put their quests in.
        /// </summary>
        private readonly Group daily = new Group { ID = "daily" };
        /// <summary>
        /// Seconds advanced by Frames since this instance was made.
        /// </summary>
        private float time;

        /// <summary>
        /// The reward type every Premium reward uses, registered by Game.
        /// </summary>
        private static readonly RewardType premiumType = new RewardType { GUID = "premium" };

        public FeatureTests()
        {
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
            // A fixed start instant keeps day changes and chest timings the same in every run.
            Time.Init(new DateTime(2020, 1, 1, 12, 0, 0), 0);
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }

        private GameManager Game(Action<GameData> setup = null)
        {
            // Registry base values: one quest point, a card node cost of 10 and test.card at 1.
            var data = new GameData { Rewards = new RewardSettings { Types = new IRewardTypeDefinition[] { premiumType } } };
            var values = ((RegistrySettings)data.Registry).BaseValues;
            values.Add("quests.max-points", new IntegerValue(1));
            values.Add("cards.node-cost", new IntegerValue(10));
            values.Add("test.card", new FloatValue(1));
            // setup runs before the GameManager is built, so the settings it puts into GameData
            // are the ones loaded.
            if (setup != null)
                setup(data);
            var game = new GameManager(data, false);
            RewardManager.SetDroppers(new Dropper<BigInteger>(), premium, new Dropper<BigInteger>());
            return game;
        }

        private static RewardDef Premium(int amount)
        {
            // A premium reward of the given amount with no rarity.
            return new RewardDef { Type = premiumType, Create = d => new PremiumReward(d, amount, null) };
        }

        /// <summary>
        /// Total premium handed to the dropper so far.
        /// </summary>
        private int Paid { get { return premium.Drops.Sum(d => (int)d.Item1); } }

        private void Frames(float seconds, float step = 0.1f)
        {
            // Runs round(seconds / step) updates: a day in 3600 s steps is 24 frames.
            for (int i = 0; i < Math.Round(seconds / step); i++)
            {
                time += step;
                Time.Update(step, time);
                GameManager.Instance.update();
            }
        }

        private void Kill(GameManager game, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // One tap with the true flag, then a second of frames, per enemy.
                game.playerClicked(true);
                Frames(1);
            }
        }

        private void CompleteLevel(GameManager game)
        {
            var level = game.LevelManager.CurrentLevel;
            // Loops until the level object changes; a level that never changes keeps it tapping
            // forever.
            while (game.LevelManager.CurrentLevel == level)
                Kill(game, 1);
        }

        [Fact]
        public void ADailyQuestIsAcceptedProgressedByItsTriggerAndTurnedInForItsReward()
        {
            // Two kills per count and at most two counts, so three kills leave progress at 1.
            var slayer = new QuestDef { SerializationKey = "slayer", Group = daily, Trigger = new KillTrigger { EnemyCount = 2, MaximumTriggers = 2 }, Reward = Premium(5) };
            Func<GameManager> game = () => Game(d => d.DailyQuests = new DailyQuestSettings { Group = daily, Quests = new IQuestDefinition[] { slayer } });
            var g = game();
            var quests = ManagerPack.GetManager<QuestManager>();
            var quest = quests.Quests.Single();
            Assert.Equal(QuestState.PENDING_ACCEPTANCE, quest.Data.State);

            quests.AcceptQuest(slayer);
            Kill(g, 3);
            Assert.Equal(1, quest.Data.Progress);
            Assert.Equal(QuestState.ACCEPTED, quest.Data.State);

            // A saved quest carries on from the steps it made.
            g.saveData(Time.ServerNow);
            // After reload the quest keeps its progress; two more kills reach the second count and
            // complete it.
            g = game();
            quests = ManagerPack.GetManager<QuestManager>();
            quest = quests.Quests.Single();
            Kill(g, 2);
            Assert.Equal(QuestState.COMPLETE, quest.Data.State);

            // Turning in pays the 5 premium and counts one finished quest.
            quests.TurnInQuest(slayer);
            Assert.Equal(QuestState.TURNED_IN, quest.Data.State);
            Assert.Equal(5, Paid);
            Assert.Equal(1, Statistics.StatisticsManager.GetStatistic(Statistics.Statistic.QUESTS_FINISHED).Value);
        }

        [Fact]
        public void QuestPointsGateAcceptingAndTheNextDayReplacesTheDailyQuests()
        {
            Func<string, QuestDef> quest = key => new QuestDef { SerializationKey = key, Group = daily, Trigger = new KillTrigger { EnemyCount = 100 }, Reward = Premium(1) };
            QuestDef first = quest("first"), second = quest("second");
            var game = Game(d => d.DailyQuests = new DailyQuestSettings { Group = daily, Quests = new IQuestDefinition[] { first } });
            var quests = ManagerPack.GetManager<QuestManager>();
            // second is added beside the day's hand-out; adding it again throws, and an unaccepted
            // quest can't be turned in.
            quests.AddQuest(second);
            Assert.Throws<Exception>(() => quests.AddQuest(second));
            Assert.Throws<Exception>(() => quests.TurnInQuest(first));

            // The only point goes on the first quest, which makes the second unavailable until
            // abandoning the first gives the point back.
            quests.AcceptQuest(first);
            Assert.Equal(QuestState.AVAILABLE, quests.Quests[1].Data.State);
            // Abandoning frees the point and second is pending again; once second holds the point,
            // first can't be accepted.
            quests.AbandonQuest(quests.Quests[0]);
            Assert.Equal(QuestState.ABANDONED, quests.Quests[0].Data.State);
            Assert.Equal(QuestState.PENDING_ACCEPTANCE, quests.Quests[1].Data.State);
            quests.AcceptQuest(second);
            Assert.Throws<Exception>(() => quests.AcceptQuest(first));

            // A day in hour steps replaces the day's quests: only first is left, offered again.
            Frames(24 * 3600, 3600);
            Assert.Equal("first", quests.Quests.Single().Data.Definition.SerializationKey);
            Assert.Equal(QuestState.PENDING_ACCEPTANCE, quests.Quests.Single().Data.State);

            // Prestige takes the accepted quest away and hands the day's quests out again.
            quests.AcceptQuest(first);
            // After prestige the quest is pending acceptance again.
            game.prestige();
            Assert.Equal(QuestState.PENDING_ACCEPTANCE, quests.Quests.Single().Data.State);
        }

        [Fact]
        public void CardsAreBoughtAndLevelledWithShardsAndRerollOrShuffleGivesTheShardsBack()
        {
            // Five cards: the root gets 3 children and the tree is 3 high; root[1] sits at column
            // 2, depth 1.
            var defs = Enumerable.Range(0, 5).Select(i => (ICardData)new CardDef { CardKey = "card" + i }).ToArray();
            var game = Game();
            var cards = ManagerPack.GetManager<CardManager>();
            cards.buildTree(defs);
            var root = cards.CardTree.Root;
            var child = root[1];
            Assert.Equal(new[] { 3, 3 }, new[] { root.ChildCount, cards.CardTree.Height });
            Assert.Equal(new[] { 2, 1 }, new[] { child.Column, child.Depth });
            Bank.Instance.addAlternate(100, "test", "test");

            // A child can't be bought before its parent; the root costs the node cost 10.
            Assert.False(cards.buyNode(child));
            Assert.True(cards.buyNode(root));
            Assert.Equal(90, Bank.Instance.Alternate.Value);
            // test.card gains 2 at level 1 and 3 at level 2 on base 1, so 3 then 4; a third level
            // is refused since MaxLevel is 2.
            Assert.Equal(3, Registry.GetValue<float>("test.card").Value);
            BigInteger cost;
            Assert.True(cards.getUpgradeCost(root, out cost));
            Assert.True(cards.levelNode(root));
            Assert.Equal(2, root.Value.Level);
            Assert.Equal(90 - cost.Value, Bank.Instance.Alternate.Value);
            Assert.Equal(4, Registry.GetValue<float>("test.card").Value);
            Assert.False(cards.levelNode(root));
            // With the root bought the child can be, making 2 purchases.
            Assert.True(cards.buyNode(child));
            Assert.Equal(2, cards.GetPurchasedCount());

            // A saved tree comes back with the same cards bought.
            game.saveData(Time.ServerNow);
            Game();
            cards = ManagerPack.GetManager<CardManager>();
            cards.buildTree(defs);
            root = cards.CardTree.Root;
            child = root[1];
            // Reloaded and rebuilt, root is level 2 and child level 1: 1 + 3 + 2 = 6.
            Assert.Equal(new[] { 2, 1 }, new[] { root.Value.Level, child.Value.Level });
            Assert.Equal(6, Registry.GetValue<float>("test.card").Value);

            // Shuffling under the root keeps the child node at root[1], leaves one card bought and
            // refunds nothing.
            cards.shuffle(root);
            Assert.Same(child, root[1]);
            Assert.Equal(1, cards.GetPurchasedCount());
            Assert.Equal(90 - cost.Value, Bank.Instance.Alternate.Value);
            // Rerolling clears every purchase, refunds all shards back to 100 and returns
            // test.card to 1.
            cards.rerollTree(defs);
            Assert.Equal(0, cards.GetPurchasedCount());
            Assert.Equal(100, Bank.Instance.Alternate.Value);
            Assert.Equal(1, Registry.GetValue<float>("test.card").Value);
        }

        [Fact]
        public void AWholeScaledPowerCostsThatManyShards()
        {
            Game();
            var cards = ManagerPack.GetManager<CardManager>();
            cards.buildTree(new ICardData[] { new CardDef { CardKey = "card" } });
            Bank.Instance.addAlternate(100, "test", "test");
            Assert.True(cards.buyNode(cards.CardTree.Root));
            BigInteger cost;
            cards.getUpgradeCost(cards.CardTree.Root, out cost);
            // A fresh single card's upgrade costs 2.
            Assert.Equal(2, cost.Value);
        }

        [Fact]
        public void AbandoningAGroupRefundsOnlyItsAcceptedQuests()
        {
            Func<string, Group, QuestDef> quest = (key, group) => new QuestDef { SerializationKey = key, Group = group, Trigger = new KillTrigger { EnemyCount = 100 }, Reward = Premium(1) };
            Game(d => d.DailyQuests = new DailyQuestSettings { Group = daily, Quests = new IQuestDefinition[] { quest("offered", daily) } });
            var quests = ManagerPack.GetManager<QuestManager>();
            Group side = new Group { ID = "side" };
            quests.AddQuest(quest("other", side));
            quests.AddQuest(quest("side", side));
            // Quests[2] is the quest keyed side, added last; abandoning the daily group then
            // abandons offered.
            quests.AcceptQuest(quests.Quests[2].Data.Definition);
            quests.AbandonQuests(daily);
            Assert.Equal(QuestState.ABANDONED, quests.Quests[0].Data.State);
            // The accepted side quest still holds the only point, so the other stays unavailable.
            Assert.Equal(QuestState.AVAILABLE, quests.Quests[1].Data.State);
        }

        private GameManager ChestGame(ChestSettings settings)
        {
            // Every chest game has one wooden chest worth 5 premium; the passed settings object is
            // changed in place.
            settings.Chests = new IChestDefinition[] { new ChestDef { GUID = "wooden", Reward = Premium(5) } };
            return Game(d => d.Chest = settings);
        }

        [Fact]
        public void AChestDropsOnACompletedLevelUnlocksOverTimeAndOpensOrOpensAtOnceForPremium()
        {
            var game = ChestGame(new ChestSettings { ChestSlots = 2 });
            var chests = ManagerPack.GetManager<ChestManager>();
            IChestDefinition dropped = null;
            Action<IChestDefinition> onDrop = c => dropped = c;
            ChestManager.OnChestDropped.Event += onDrop;
            // Completing a level drops wooden into the first slot, pending start.
            CompleteLevel(game);
            ChestManager.OnChestDropped.Event -= onDrop;
            var slot = chests.Slots[0];
            Assert.Equal("wooden", dropped.GUID);
            Assert.Same(dropped, slot.State.ChestDefinition);
            Assert.Equal(SlotStatus.PendingStart, slot.State.Status);

            chests.StartCountdown(slot);
            Assert.Equal(SlotStatus.Unlocking, slot.State.Status);
            // Unlocking takes 10 minutes, so opening now costs 4; after 6 minutes, with 4 left, it
            // costs 2; 5 minutes more and the chest waits to be opened.
            Assert.Equal(4, slot.CurrentCost);
            Frames(6 * 60, 60);
            Assert.Equal(2, slot.CurrentCost);
            Frames(5 * 60, 60);
            Assert.Equal(SlotStatus.PendingOpen, slot.State.Status);

            int opened = 0;
            Action<ChestSlot, int> onOpen = (s, id) => opened = id;
            ChestManager.OnChestOpened.Event += onOpen;
            // Opening empties the slot and registers the reward whose ID the event gives;
            // collecting it pays 5.
            chests.OpenSlot(slot);
            Assert.True(slot.State.Empty);
            RewardManager.CollectReward(opened, "chest", true);
            Assert.Equal(5, Paid);

            // A new chest in the emptied slot, opened with 10 premium, costs 4 and leaves 6; its
            // reward is registered but not collected.
            chests.TempDropChest();
            Bank.Instance.addPremium(10, "test", "test");
            chests.OpenWithPremium(slot);
            ChestManager.OnChestOpened.Event -= onOpen;
            Assert.Equal(6, (int)Bank.Instance.Premium);
            Assert.True(slot.State.Empty);
            Assert.NotNull(RewardManager.GetReward(opened));
        }

        [Fact]
        public void OneChestUnlocksAtATimeAndChestsDropOnlyIntoFreeSlotsAfterTheDropTime()
        {
            var game = ChestGame(new ChestSettings { ChestSlots = 2, ChestDropTime = TimeSpan.FromMinutes(1) });
            var chests = ManagerPack.GetManager<ChestManager>();
            int failed = 0;
            Action onFail = () => failed++;
            ChestManager.OnChestFailed.Event += onFail;
            // With a one-minute drop time, two completed levels give one failed drop, and two
            // forced drops give one more.
            CompleteLevel(game);
            CompleteLevel(game);
            Assert.Equal(1, failed);
            chests.TempDropChest();
            chests.TempDropChest();
            ChestManager.OnChestFailed.Event -= onFail;
            Assert.Equal(2, failed);

            // Only one chest unlocks at a time, so the second is enqueued.
            chests.StartCountdown(chests.Slots[0]);
            chests.StartCountdown(chests.Slots[1]);
            Assert.Equal(SlotStatus.Enqueued, chests.Slots[1].State.Status);
            game.saveData(Time.ServerNow);

            // The queue carries on in a saved game: the second unlock runs from the end of the first.
            ChestGame(new ChestSettings { ChestSlots = 2 });
            chests = ManagerPack.GetManager<ChestManager>();
            Assert.Equal("wooden", chests.Slots[1].State.ChestDefinition.GUID);
            // 25 minutes cover both 10-minute unlocks one after the other.
            Frames(25 * 60, 60);
            Assert.Equal(SlotStatus.PendingOpen, chests.Slots[0].State.Status);
            Assert.Equal(SlotStatus.PendingOpen, chests.Slots[1].State.Status);
        }

        [Fact]
        public void AnAchievementReachingEachGoalIsCollectedForItsRewardUntilComplete()
        {
            Game();
            var manager = ManagerPack.GetManager<AchievementManager>();
            // Two tiers: 10 gold pays 3 premium, 20 gold pays 4.
            var definition = new AchievementDef { States = new IAchievementState[] { new GoldTier { Goal = 10, Reward = 3 }, new GoldTier { Goal = 20, Reward = 4 } } };
            var achievement = manager.LoadDefinition(definition);
            // Loading the same definition again returns the same achievement.
            Assert.Same(achievement, manager.LoadDefinition(definition));
            Assert.Equal(AchievementStatus.Progressing, achievement.Status);
            // Collecting before a goal is reached pays nothing.
            manager.CollectAchievement(achievement);
            Assert.Equal(0, (int)Bank.Instance.Premium);

            // 15 gold reaches the first goal: one collectable paying 3, after which it progresses
            // towards 20.
            Bank.Instance.addGold(15);
            Assert.Equal(AchievementStatus.Waiting, achievement.Status);
            Assert.Equal(1, manager.CollectableCount);
            manager.CollectAchievement(achievement);
            Assert.Equal(3, (int)Bank.Instance.Premium);
            Assert.Equal(AchievementStatus.Progressing, achievement.Status);

            // 5 more gold reach 20; collecting pays 4 more (7 in all) and completes both states.
            Bank.Instance.addGold(5);
            manager.CollectAchievement(achievement);
            Assert.Equal(7, (int)Bank.Instance.Premium);
            Assert.Equal(AchievementStatus.Complete, achievement.Status);
            Assert.Equal(2, achievement.StateNumber);
        }

        [Fact]
        public void ATutorialStartsOnItsTriggerAndIsAdvancedToComplete()
        {
            // Starts when a level is beaten.
            var tutorial = new TutorialDef { Key = "levels", StartTrigger = new LevelTrigger() };
            Func<GameManager> game = () => Game(d => d.TutorialTracker = new TutorialSettings { Tutorials = new ITutorialDefinition[] { tutorial } });
            var g = game();
            var tracker = ManagerPack.GetManager<TutorialTracker>();
            var t = tracker.GetTutorial(tutorial);
            Assert.Equal(TutorialState.Pending, t.State);
            CompleteLevel(g);
            Assert.Equal(TutorialState.Progressing, t.State);
            // One advance completes it, and a reload keeps it complete.
            tracker.Advance(t);
            Assert.Equal(TutorialState.Complete, t.State);

            g.saveData(Time.ServerNow);
            game();
            Assert.Equal(TutorialState.Complete, ManagerPack.GetManager<TutorialTracker>().GetTutorial(tutorial).State);
        }

        [Fact]
        public void ABlockingTutorialHoldsBackOthersUntilItCompletesAndThenStartsItsChain()
        {
            var next = new TutorialDef { Key = "next" };
            var levels = new TutorialDef { Key = "levels", StartTrigger = new LevelTrigger() };
            // intro starts at once and blocks: levels stays pending through a completed level;
            // completing intro starts its chain next and the held-back levels; an unknown key
            // gives null.
            var intro = new TutorialDef { Key = "intro", StartImmediately = true, BlockingTutorial = true, ChainTutorial = next };
            var game = Game(d => d.TutorialTracker = new TutorialSettings { Tutorials = new ITutorialDefinition[] { next, levels, intro } });
            var tracker = ManagerPack.GetManager<TutorialTracker>();
            Func<TutorialDef, TutorialState> state = d => tracker.GetTutorial(d).State;
            Assert.Equal(TutorialState.Progressing, state(intro));
            CompleteLevel(game);
            Assert.Equal(TutorialState.Pending, state(levels));

            tracker.Complete(tracker.GetTutorial(intro));
            Assert.Equal(new[] { TutorialState.Progressing, TutorialState.Progressing }, new[] { state(next), state(levels) });
            Assert.Null(tracker.GetTutorial(new TutorialDef { Key = "unknown" }));
        }

        [Fact]
        public void TheDailyRewardIsCollectedOnceADayAndAMissedDayStartsTheCycleOver()
        {
            Game();
            var manager = ManagerPack.GetManager<DailyRewardsManager>();
            // Three days paying 1, 2 and 3 premium.
            manager.LoadDefinitions(new IDailyRewardDefinition[] { new DailyRewardDef { Reward = Premium(1) }, new DailyRewardDef { Reward = Premium(2) }, new DailyRewardDef { Reward = Premium(3) } });
            // Nothing pops up until rewards are enabled; day 0 is the first reward's day.
            Assert.False(manager.ReadyToPopup());
            manager.EnableRewards();
            Assert.True(manager.ReadyToPopup());
            Assert.True(manager.Rewards[0].DaysReward(0));

            // A second check-in the same day pays nothing.
            manager.CheckIn();
            manager.CheckIn();
            Assert.Equal(1, Paid);
            Assert.True(manager.CheckedInToday);
            Assert.True(manager.Rewards[0].State.Collected);
            Assert.True(manager.Rewards[1].DaysReward(1));

            // The next day pays the second reward: 1 + 2 = 3.
            Frames(24 * 3600, 3600);
            manager.CheckIn();
            Assert.Equal(3, Paid);

            // After three more days without a check-in the cycle restarts: the first reward is
            // uncollected again and pays 1, making 4.
            Frames(3 * 24 * 3600, 3600);
            Assert.False(manager.Rewards[0].State.Collected);
            manager.CheckIn();
            Assert.Equal(4, Paid);
        }

        [Fact]
        public void ADungeonIsOfferedEnteredAndCompletedForItsRewardsOnceADay()
        {
            var game = Game();
            var dungeons = ManagerPack.GetManager<DungeonManager>();
            var definition = new DungeonDef { Rewards = new IRewardDefinition[] { Premium(7), Premium(2) } };
            IDungeonData offered = null;
            var completed = false;
            Action<IDungeonData> onOffer = d => offered = d;
            Action onComplete = () => completed = true;
            DungeonManager.m_dungeon_available.Event += onOffer;
            DungeonManager.m_dungeon_completed.Event += onComplete;
            // setData offers the dungeon.
            dungeons.setData(new IDungeonData[] { definition });

            game.LevelManager.enterDungeon();
            Assert.Equal(LevelType.DUNGEON, game.LevelManager.CurrentLevel.LevelType);
            // Killing until the level type changes completes the dungeon, paying 7 + 2 = 9.
            while (game.LevelManager.CurrentLevel.LevelType == LevelType.DUNGEON)
                Kill(game, 1);
            DungeonManager.m_dungeon_available.Event -= onOffer;
            DungeonManager.m_dungeon_completed.Event -= onComplete;
            Assert.Same(definition, offered);
            Assert.True(completed);
            Assert.Equal(9, Paid);

            // Once done it is no longer available; entering again stays out of a dungeon, and the
            // analyzer holds enemy health data.
            Assert.False(dungeons.DungeonAvailable);
            game.LevelManager.enterDungeon();
            Assert.NotEqual(LevelType.DUNGEON, game.LevelManager.CurrentLevel.LevelType);
            Assert.Contains(Analyzer.GetTables(), t => t.Key == "enemy health" && t.Value.Data.Any());
        }

        [Fact]
        public void TriggersCountOnlyWhileTheirConditionsHoldAndConcludeAfterTheirScaledMaximum()
        {
            var game = Game();
            var fired = new Dictionary<string, int>();
            var concluded = new List<string>();
            // Each followed trigger counts its fires under its key and records the key when it
            // concludes.
            Action<string, IEventTriggerData> follow = (key, data) =>
            {
                fired[key] = 0;
                EventTracker.Subscribe(key, data, () => fired[key]++, () => concluded.Add(key));
            };
            follow("boss", new BossTrigger { MaximumTriggers = 5 });
            follow("clean", new CleanBossTrigger());
            // MaximumTriggers 4 scaled by difficulty 0.5 gives 2, so after two levels only half
            // has concluded; boss fires once per level, clean never.
            follow("half", new KillTrigger { EnemyCount = 1, MaximumTriggers = 4, DifficultyAffectsTriggerCount = true, Difficulty = 0.5f });
            CompleteLevel(game);
            CompleteLevel(game);
            Assert.Equal(new[] { 2, 0, 2 }, new[] { fired["boss"], fired["clean"], fired["half"] });
            Assert.Equal(new[] { "half" }, concluded);

            // Below the highest level reached a trigger that requires it does not count.
            follow("top", new KillTrigger { EnemyCount = 1, MaxLevelRequired = true });
            // Back at level 1, below the highest reached, kills don't count for a trigger that
            // requires the max level.
            game.LevelManager.DebugChangeLevel(1);
            Kill(game, 2);
            Assert.Equal(0, fired["top"]);
        }
    }
}
