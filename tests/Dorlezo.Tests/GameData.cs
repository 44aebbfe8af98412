/*
 * Supplies a complete in-memory IManagerDataList for the core game, so tests can build it with new
 * GameManager(new GameData(), false) and need no Unity assets. Each property starts with its own
 * settings object. Registry carries the balance numbers that Values() builds. HeroData hands out
 * three named heroes that share one balance entry. The fixed delays, periods and caps in the small
 * settings classes are the figures the game loop tests count frames and gold against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Heros.Attributes;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.PlayerAbilities;
using Dorlezo.Chests;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using Dorlezo.Tutorials;
using Dorlezo.Rewards;

namespace Dorlezo.Tests
{
    /// <summary>
    /// Small game data built as the Unity ManagerDataList hands it to the core: three heroes, a
    /// tap that deals 2, level 1 enemies with 11 health and 1 gold, a boss with 110.
    /// </summary>
    public class GameData : IManagerDataList
    {
        public IManagerData Default { get; set; } = new Settings();
        /// <summary>
        /// The initializer runs once for each GameData, so every built game gets a fresh dictionary
        /// from Values() and never shares registry entries with another game.
        /// </summary>
        public IRegistryData Registry { get; set; } = new RegistrySettings { BaseValues = Values() };
        public IHeroManagerData Heros { get; set; } = new HeroData();
        public IAbilityManagerData Abilities { get; set; } = new AbilitySettings();
        public IItemManagerData Items { get; set; } = new ItemSettings();
        public IRewardManagerData Rewards { get; set; } = new RewardSettings();
        public LevelManager.ILevelManagerData Level { get; set; } = new LevelData();
        public ICloneManagerData Clone { get; set; } = new CloneData();
        public IIdleGoldData IdleGold { get; set; } = new IdleData();
        public IQuestManagerData Quests { get; set; } = new QuestSettings();
        public IDailyQuestData DailyQuests { get; set; } = new DailyQuestSettings();
        public ITutorialTrackerData TutorialTracker { get; set; } = new TutorialSettings();
        public IChestManagerData Chest { get; set; } = new ChestSettings();

        /// <summary>
        /// Keys are the registry names the core looks up. Each value is typed as IntegerValue,
        /// FloatValue or RationalValue, and a test reading one of these entries gets exactly the
        /// figure written here.
        /// </summary>
        static Dictionary<string, GenericRegistryValue> Values()
        {
            // Shorthand for an exact fraction: r(107, 100) holds 107/100 as a Rational rather than
            // the float 1.07, and r(1, 1) is exactly one.
            Func<long, long, GenericRegistryValue> r = (n, d) => new RationalValue(new Rational(n, d));
            return new Dictionary<string, GenericRegistryValue>
            {
                { "levels.health-base", new IntegerValue(10) }, { "levels.health-multiplier", r(1, 1) },
                { "levels.health-mod", r(11, 10) }, { "levels.health-mod-late", r(21, 20) },
                { "levels.late-crossover", new IntegerValue(100) }, { "enemies.super-loot.chance", new FloatValue(0) },
                { "heros.damage-start", new IntegerValue(5) }, { "heros.damage-base", r(1, 1) }, { "heros.cost-base", r(107, 100) },
                { "heros.attribute-cost-multiplier", new FloatValue(2) }, { "heros.attack-speed", new FloatValue(1) },
                { "heros.damage-multiplier", new FloatValue(1) }, { "heros.evolution-damage-multiplier", new FloatValue(1) },
                { "heros.evolution-cost-multiplier", new FloatValue(1) }, { "heros.evolve-level", new IntegerValue(1000) },
                { "heros.revive-cost", new FloatValue(1) }, { "heros.revive-cost-period", new IntegerValue(10) },
                { "player.damage.start", new IntegerValue(1) }, { "player.damage.base", r(1, 1) },
                { "player.damage.multiplier", r(1, 1) }, { "player.damage.cost-start", new IntegerValue(0) },
                { "player.damage.cost-base", r(1, 1) }, { "player.damage.cost-multiplier", r(1, 1) },
            };
        }
    }

    /// <summary>
    /// With the tests' frames of 0.1 s, the 0.5 s spawn delay is covered by the Frames(6) the tests
    /// run after each kill, which is 0.6 s.
    /// </summary>
    public class LevelData : Settings, LevelManager.ILevelManagerData
    {
        public float EnemySpawnDelay { get { return 0.5f; } }
    }

    /// <summary>
    /// The clone test reads these figures as frames: 3 attacks a set, with a 1 s, 2 s and 0.5 s
    /// timing for clone start, set period and first attack.
    /// </summary>
    public class CloneData : Settings, ICloneManagerData
    {
        public int AttacksPerSet { get { return 3; } }
        public float StartClonePeriod { get { return 1; } }
        public float AttackSetPeriod { get { return 2; } }
        public float FirstAttackDelay { get { return 0.5f; } }
    }

    /// <summary>
    /// Idle gold is paid for at most 10 minutes, however long the game was away; the idle test
    /// stays away an hour and is paid for 600 s.
    /// </summary>
    public class IdleData : Settings, IIdleGoldData
    {
        public TimeSpan MaximumTime { get { return TimeSpan.FromMinutes(10); } }
    }

    /// <summary>
    /// Both arrays are built anew on every read. Definitions gives Knight, Archer and Mage, in that
    /// order, with BalanceID and InitialCost left at 0. BalanceData holds the same HeroBalance
    /// object three times, because Enumerable.Repeat repeats one reference.
    /// </summary>
    public class HeroData : Settings, IHeroManagerData
    {
        public BigInteger BalanceStartCost { get { return 10; } }
        public int BalanceStartID { get { return 0; } }
        public IHeroDefinition[] Definitions { get { return new[] { "Knight", "Archer", "Mage" }.Select(n => (IHeroDefinition)new HeroDefinition { Name = n }).ToArray(); } }
        public IHeroBalanceData[] BalanceData { get { return Enumerable.Repeat((IHeroBalanceData)new HeroBalance(), 3).ToArray(); } }
        public int ReviveLevelMax { get { return 50; } }
        public int ReviveLevelStart { get { return 10; } }
        public TimeSpan ReviveTimePerLevel { get { return TimeSpan.FromMinutes(1); } }
    }

    public class HeroBalance : IHeroBalanceData
    {
        public double CostMultiplier { get { return 2; } }
    }

    /// <summary>
    /// Description only echoes Name, and the empty Attributes array leaves these heroes with no
    /// attributes to buy. BalanceID and InitialCost are settable but stay 0 unless a test sets
    /// them.
    /// </summary>
    public class HeroDefinition : IHeroDefinition
    {
        public string Name { get; set; }
        public string Description { get { return Name; } }
        public HeroAttributeDefinition[] Attributes { get { return new HeroAttributeDefinition[0]; } }
        public float AttacksPerSecond { get { return 1; } }
        public int BalanceID { get; set; }
        public BigInteger InitialCost { get; set; }
    }
}
