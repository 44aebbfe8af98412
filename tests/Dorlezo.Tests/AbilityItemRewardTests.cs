/*
 * Drives the core game's abilities, items and rewards through a real GameManager built from
 * hand-made definitions. Game assembles a GameData with fixed registry base values and constructs
 * a new GameManager, which the helpers then reach through GameManager.Instance and ManagerPack.
 * Frames advances the shared Timing.Time clock in fixed steps, runs one game update per step and
 * keeps the elapsed seconds in time. Saving and then calling Game again loads the game back from
 * the player-prefs file, which the constructor points at a temp path unique to each test instance.
 * Static event handlers added in the constructor are removed again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.Enemies;
using Dorlezo.GameMath;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using Dorlezo.Util;
using NordeVex.Encryption;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Tests
{
    public class AbilitySettings : Settings, IAbilityManagerData
    {
        public IAbilityDefinition[] Definitions { get; set; } = new IAbilityDefinition[0];
    }

    public class ItemSettings : Settings, IItemManagerData
    {
        public Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>> Items { get; set; } = new Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>>();
        public Dictionary<ICategoryDefinition, IItemDefinition> DefaultItems { get; set; } = new Dictionary<ICategoryDefinition, IItemDefinition>();
    }

    public class RewardSettings : Settings, IRewardManagerData
    {
        public IRewardTypeDefinition[] Types { get; set; } = new IRewardTypeDefinition[0];
    }

    /// <summary>
    /// Effect is 2 at level 1 and 3 at level 2; active 2 s, cooldown 3 s.
    /// </summary>
    public class Ability : IAbilityDefinition
    {
        /// <summary>
        /// Factory each test sets to build the concrete PlayerAbility; createInstance calls it with
        /// this definition and the data, so a definition left without one throws
        /// NullReferenceException as soon as an instance is made.
        /// </summary>
        public Func<Ability, AbilityData, PlayerAbility> Create;
        /// <summary>
        /// Data a fresh ability starts from; RageDef swaps it for a RageData.
        /// </summary>
        public Func<AbilityData> Default = () => AbilityData.Default;
        public string GUID { get; set; }
        public string Name { get { return GUID; } }
        public AbilityData DefaultData { get { return Default(); } }
        public PlayerAbility createInstance(AbilityData data) { return Create(this, data); }
        public IAbilityDefinition[] BlockWhileActive { get; set; } = new IAbilityDefinition[0];
        /// <summary>
        /// Fixed costs shared by every test ability: ResetCost 5 is the premium the cooldown test
        /// sees charged (7 in, 2 left), and with InitialCost 10 and CostBase 2 Cycle expects a cost
        /// of 20 at level 2.
        /// </summary>
        public int ResetCost { get { return 5; } }
        public bool PersistThroughPrestige { get; set; }
        /// <summary>
        /// Settable so the clone test can run for 6 s; Cycle's frame counts are computed from it
        /// and from Cooldown 3.
        /// </summary>
        public float Duration { get; set; } = 2;
        public float Cooldown { get { return 3; } }
        public float StartDelay { get { return 0; } }
        public float ScalingStart { get { return 0; } }
        /// <summary>
        /// Settable so the clone test can use 1/6.
        /// </summary>
        public float ScalingValue { get; set; } = 1;
        public float ScalingOffset { get { return 0; } }
        public BigInteger InitialCost { get { return 10; } }
        public float CostBase { get { return 2; } }
    }

    public class RegistryAbilityDef : Ability, IRegistryAbilityDefinition
    {
        /// <summary>
        /// Every registry ability acts on test.ability, base 10, by multiplying: at level 2 (effect
        /// 3) it reads 30, at level 3 it reads 40, and a level 1 transient copy gives 20.
        /// </summary>
        public string RegistryValue { get { return "test.ability"; } }
        public string ReadableName { get { return "Power"; } }
        public Modification Modification { get { return Modification.Multiply; } }
    }

    public class DamageAbilityDef : Ability, IDamageEnemyAbility
    {
        /// <summary>
        /// Half a second between the use and the strike; the damage test runs 0.7 s of frames
        /// before it expects the hit.
        /// </summary>
        public float DamageDelay { get { return 0.5f; } }
    }

    /// <summary>
    /// An asset as the game's serializable objects are: a copy loaded from a save is equal to it.
    /// </summary>
    public class Named
    {
        public string GUID { get; set; }
        public string Name { get { return GUID; } }
        /// <summary>
        /// Equality and hash go by GUID only, so a separate instance with the same GUID counts as
        /// the same asset and the same dictionary key; a null GUID makes GetHashCode throw
        /// NullReferenceException.
        /// </summary>
        public override bool Equals(object obj) { return obj is Named && ((Named)obj).GUID == GUID; }
        public override int GetHashCode() { return GUID.GetHashCode(); }
    }

    public class Category : Named, ICategoryDefinition { }

    public class Rarity : Named, IRarityDefinition
    {
        /// <summary>
        /// The only hat item with ID 2 is crown, which the tests expect RandomItemReward(hat, 2) to
        /// buy.
        /// </summary>
        public int ID { get; set; }
        public float Weight { get { return 1; } }
    }

    public class ItemDef : Named, IItemDefinition
    {
        public string DisplayName { get { return GUID; } }
        public ICategoryDefinition Category { get; set; }
        public IRarityDefinition Rarity { get; set; }
        public IModifierDefinition Modifier { get; set; }
        public bool Available { get { return true; } }
        /// <summary>
        /// Every item is rewardable unless a test turns it off; Cost is null for all of them.
        /// </summary>
        public bool Rewardable { get; set; } = true;
        public ShopCost Cost { get { return null; } }
    }

    public class RewardType : Named, IRewardTypeDefinition { }

    public class RewardDef : IRewardDefinition
    {
        public Func<RewardData, Reward> Create;
        public IRewardTypeDefinition Type { get; set; }
        public bool Available { get { return true; } }
        public Reward CreateReward(RewardData data) { return Create(data); }
    }

    public class Dropper<T> : IDropper<T>
    {
        /// <summary>
        /// Records each drop's amount and instant-collect flag in call order; the item ID, type and
        /// callback are ignored, so the callback is never run.
        /// </summary>
        public readonly List<Tuple<T, bool>> Drops = new List<Tuple<T, bool>>();
        public void DropMulti(T amount, bool instant_collect, string itemID, string itemType, Action callback = null)
        {
            Drops.Add(Tuple.Create(amount, instant_collect));
        }
    }

    /// <summary>
    /// The abilities, items and rewards of the core game, driven through the core GameManager.
    /// </summary>
    [Collection("game")]
    public class AbilityItemRewardTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so saves never carry over between tests; the constructor
        /// points DORLEZO_PLAYERPREFS at it and Dispose deletes the file.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-air-" + Guid.NewGuid() + ".json");
        /// <summary>
        /// Seconds advanced by Frames since this instance was made; it starts at 0, so Cycle can
        /// compute frame counts from a use made before any frames ran.
        /// </summary>
        private float time;

        /// <summary>
        /// Static definitions shared by all tests; the GUID equality in Named lets them match what
        /// a reload brings back.
        /// </summary>
        private static readonly Category hat = new Category { GUID = "hat" };
        private static readonly Rarity common = new Rarity { GUID = "common", ID = 1 }, rare = new Rarity { GUID = "rare", ID = 2 };
        /// <summary>
        /// Each item multiplies test.item (base 10) by its factor: the default cap gives 20, crown
        /// gives 30.
        /// </summary>
        private static readonly ItemDef cap = Item("cap", common, 2), feather = Item("feather", common, 4), crown = Item("crown", rare, 3);
        private static readonly RewardType goldType = new RewardType { GUID = "gold" };

        /// <summary>
        /// Damage and crit flag of each hit on an enemy, filled by Hit; sources collects every
        /// reported damage source.
        /// </summary>
        private readonly List<Tuple<BigInteger, bool>> hits = new List<Tuple<BigInteger, bool>>();
        private readonly List<DamageSource> sources = new List<DamageSource>();

        public AbilityItemRewardTests()
        {
            // Set before PlayerPrefs.DeleteAll and before any Game call, so the clear and every
            // later save and load use this instance's path.
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
            // A fixed start instant keeps save times and elapsed time the same in every run.
            Time.Init(new DateTime(2020, 1, 1, 12, 0, 0), 0);
            // These events are static; Dispose removes the handlers so later tests do not keep
            // filling this instance's lists.
            EnemyManager.m_player_damage_enemy.Event += Hit;
            EnemyManager.m_player_damage.Event += sources.Add;
        }

        public void Dispose()
        {
            EnemyManager.m_player_damage_enemy.Event -= Hit;
            EnemyManager.m_player_damage.Event -= sources.Add;
            File.Delete(prefs);
        }

        /// <summary>
        /// Keeps only damage and crit; the enemy and magnitude are dropped.
        /// </summary>
        private void Hit(BigInteger damage, IEnemy enemy, bool crit, float magnitude)
        {
            hits.Add(Tuple.Create(damage, crit));
        }

        /// <summary>
        /// Builds a hat item whose Boost multiplies test.item by the given factor.
        /// </summary>
        private static ItemDef Item(string name, Rarity rarity, float multiplier)
        {
            return new ItemDef { GUID = name, Category = hat, Rarity = rarity, Modifier = new Boost { RegistryValue = "test.item", Modification = Modification.Multiply, Value = new FloatValue(multiplier) } };
        }

        private static GameManager Game(params IAbilityDefinition[] abilities)
        {
            // Each call starts from fresh GameData; the tests fetch managers again after every
            // call, and a call made after a save loads that save.
            var data = new GameData();
            data.Abilities = new AbilitySettings { Definitions = abilities };
            // cap is the hat category's default, so it starts bought and equipped.
            data.Items = new ItemSettings
            {
                Items = { { hat, new IItemDefinition[] { cap, feather, crown } } },
                DefaultItems = { { hat, cap } },
            };
            data.Rewards = new RewardSettings { Types = new IRewardTypeDefinition[] { goldType } };
            var values = ((RegistrySettings)data.Registry).BaseValues;
            // Neutral multipliers leave durations, cooldowns and costs at the definitions' own
            // values.
            foreach (var key in new[] { "duration-multiplier", "cooldown-multiplier", "cost-multiplier" })
                values.Add("player.abilities." + key, new FloatValue(1));
            // Rage values the rage test works against: at most 3 rage, 1 per tap, and a swipe
            // damage multiplier of 2 while active.
            values.Add("player.rage.max-rage", new IntegerValue(3));
            values.Add("player.rage.rage-per-tap", new IntegerValue(1));
            values.Add("player.rage.damage-multiplier", new FloatValue(2));
            values.Add("player.rage.active-burn-rate", new FloatValue(1));
            values.Add("player.rage.tap-interval", new FloatValue(1));
            // Base values that the registry abilities and the items modify.
            values.Add("test.ability", new FloatValue(10));
            values.Add("test.item", new FloatValue(10));
            return new GameManager(data, false);
        }

        private void Frames(float seconds, float step = 0.1f)
        {
            // Runs round(seconds / step) updates, so the span is cut to whole steps: 0.7 s at 0.1
            // gives 7 frames, and a zero or negative span runs none.
            for (int i = 0; i < Math.Round(seconds / step); i++)
            {
                // time grows before Time.Update, so each update sees the clock at the end of its
                // step.
                time += step;
                Time.Update(step, time);
                GameManager.Instance.update();
            }
        }

        /// <summary>
        /// Looked up on every access, so it follows the GameManager the latest Game call built.
        /// </summary>
        private static AbilityManager Abilities { get { return ManagerPack.GetManager<AbilityManager>(); } }

        private static float Value(string key) { return Registry.GetValue<float>(key).Value; }

        /// <summary>
        /// Unlocks and levels the ability, uses it, and runs it through its active time and its
        /// cooldown; whileActive checks its effect and afterwards that the effect is gone.
        /// </summary>
        private void Cycle(Ability def, Action whileActive, Action afterwards)
        {
            PlayerAbility ability = Abilities.GetAbility(def);
            // Used before it is unlocked, the ability must stay inactive.
            Abilities.useAbility(def);
            Assert.False(ability.IsActive);

            IAbilityDefinition used = null;
            // Listens to the static used event only around the one use that should succeed.
            Action<IAbilityDefinition> onUsed = d => used = d;
            AbilityManager.m_ability_used.Event += onUsed;
            Abilities.UnlockAbility(def);
            // One level-up takes the ability from level 1 to 2, where its cost is 20.
            Abilities.levelAbility(def, 1);
            Assert.Equal(2, ability.Data.Level);
            Assert.Equal(20, ability.Cost.Value);
            Abilities.useAbility(def);
            AbilityManager.m_ability_used.Event -= onUsed;
            Assert.Same(def, used);
            Assert.True(ability.IsActive);

            whileActive();
            // The use happened with time at 0 and whileActive may already have run frames, so
            // subtracting time lands 0.2 s past the active span: with Duration 2 after 0.7 s
            // inside whileActive, 1.5 s more run.
            Frames(def.Duration + 0.2f - time);
            Assert.True(ability.IsOnCooldown);
            afterwards();
            // Same subtraction for the end of cooldown: with Duration 2 and Cooldown 3 the total
            // reaches 5.4 s, so 3.2 s more run after the previous step.
            Frames(def.Duration + def.Cooldown + 0.4f - time);
            Assert.True(ability.IsReady);
        }

        [Fact]
        public void RegistryAbilityChangesItsValueOnlyWhileActive()
        {
            var def = Power();
            Game(def);
            // 30 is base 10 times the level-2 effect 3; after the active span it is 10 again.
            Cycle(def, () => Assert.Equal(30, Value("test.ability")), () => Assert.Equal(10, Value("test.ability")));
        }

        [Fact]
        public void TapGoldDropsGoldPerTapWhileActive()
        {
            var def = new Ability { GUID = "midas", Create = (d, a) => new TapGoldAbility(d, a) };
            var game = Game(def);
            var drops = new List<BigInteger>();
            Action<BigInteger> onDrop = drops.Add;
            TapGoldManager.OnDropGold.Event += onDrop;
            // The handler is static, so the finally removes it even when an assertion fails.
            try
            {
                // A tap while active drops 3 gold, the level-2 effect; once the active time is
                // over a tap drops nothing, so the list keeps its one entry.
                Cycle(def, () =>
                {
                    game.playerClicked(false);
                    Assert.Equal(new[] { 3.0 }, drops.Select(g => g.Value));
                }, () =>
                {
                    game.playerClicked(false);
                    Assert.Single(drops);
                });
            }
            finally { TapGoldManager.OnDropGold.Event -= onDrop; }
        }

        [Fact]
        public void DamageAbilityStrikesOnceAfterItsDelay()
        {
            var def = new DamageAbilityDef { GUID = "decimate", Create = (d, a) => new DamageEnemyAbility((DamageAbilityDef)d, a) };
            Game(def);
            // No hit at the moment of use; after 0.7 s, past the 0.5 s delay, exactly one hit of 6
            // leaves the enemy at 5 health, and no further hit follows.
            Cycle(def, () =>
            {
                Assert.Empty(hits);
                Frames(0.7f);
                Assert.Equal(new[] { 6.0 }, hits.Select(h => h.Item1.Value));
                Assert.Equal(5, EnemyManager.Enemy.Health.Value);
            }, () => Assert.Single(hits));
        }

        [Fact]
        public void CloneAttacksInSetsWhileActive()
        {
            // Duration 6 with ScalingValue 1/6: 4.8 s of active time yields 2 attack sets and 6
            // clone hits; once it ends the clone manager is disabled and 2 more seconds add no
            // damage from any source.
            var def = new Ability { GUID = "clone", Duration = 6, ScalingValue = 1 / 6f, Create = (d, a) => new CloneAbility(d, a) };
            int sets = 0;
            Action onSet = () => sets++;
            CloneManager.OnSetStart.Event += onSet;
            try
            {
                Game(def);
                Cycle(def, () =>
                {
                    Assert.True(ManagerPack.GetManager<CloneManager>().Enabled);
                    Frames(4.8f);
                    Assert.Equal(2, sets);
                    Assert.Equal(6, sources.Count(s => s == DamageSource.CLONE));
                }, () =>
                {
                    Assert.False(ManagerPack.GetManager<CloneManager>().Enabled);
                    int attacks = sources.Count;
                    Frames(2);
                    Assert.Equal(attacks, sources.Count);
                });
            }
            finally { CloneManager.OnSetStart.Event -= onSet; }
        }

        [Fact]
        public void RageFillsByTapsAndMultipliesSwipesUntilItBurnsOut()
        {
            var def = RageDef();
            var game = Game(def);
            // RageDef's default data makes rage usable without UnlockAbility.
            var rage = Abilities.GetAbility(def);
            Assert.True(rage.IsUnlocked);
            Abilities.levelAbility(def, 1);

            // Before any rage is built up, a swipe deals no hit.
            game.swipeRecognized(0, 0);
            Assert.Empty(hits);
            // Taps fill rage: the test expects the ability on cooldown after three taps and off it
            // after the fourth.
            for (int i = 0; i < 3; i++)
                game.playerClicked(false);
            Assert.True(rage.IsOnCooldown);
            game.playerClicked(false);
            Assert.False(rage.IsOnCooldown);
            Frames(0.6f);

            // While rage is active a swipe's damage is 2, or 4 on a crit, times the registry
            // damage multiplier 2, times 3.
            Abilities.useAbility(def);
            Assert.True(rage.IsActive);
            hits.Clear();
            game.swipeRecognized(0, 0);
            Assert.Equal((hits[0].Item2 ? 4 : 2) * 2 * 3, hits[0].Item1.Value);

            // After 3.5 s the active state has burnt out; swipes stop hitting, and five taps make
            // the ability ready again.
            Frames(3.5f);
            Assert.False(rage.IsActive);
            Assert.True(rage.IsOnCooldown);
            hits.Clear();
            game.swipeRecognized(0, 0);
            Assert.Empty(hits);
            for (int i = 0; i < 5; i++)
                game.playerClicked(false);
            Assert.True(rage.IsReady && !rage.IsOnCooldown);
        }
    
        private static Ability RageDef()
        {
            // Saved data that is already RageData is used as is, and plain AbilityData is wrapped
            // in a new RageData; Default hands new games a RageData as well.
            return new Ability { GUID = "rage", Create = (d, a) => new Rage(d, a as RageData ?? new RageData(a)), Default = () => new RageData(DateTime.MaxValue, 1, AbilityState.Available) };
        }

        private static RegistryAbilityDef Power(string name = "power")
        {
            // Every Power definition drives test.ability; the name only tells the copies apart.
            return new RegistryAbilityDef { GUID = name, Create = (d, a) => new RegistryAbility((RegistryAbilityDef)d, a) };
        }

        [Fact]
        public void CooldownIsClearedForPremiumAndBlockedAbilitiesWaitForTheBlocker()
        {
            var power = Power();
            // blocker is a TapGold ability that blocks power while it is active.
            var blocker = new Ability { GUID = "blocker", BlockWhileActive = new IAbilityDefinition[] { power }, Create = (d, a) => new TapGoldAbility(d, a) };
            Game(power, blocker);
            Abilities.UnlockAbility(power);
            Abilities.UnlockAbility(blocker);
            Abilities.useAbility(blocker);
            // Used while blocker is active, power stays inactive.
            Abilities.useAbility(power);
            Assert.False(Abilities.GetAbility(power).IsActive);

            // 2.2 s outlasts blocker's 2 s duration, so power can now be used; 2.2 s more take it
            // past its own active time into cooldown.
            Frames(2.2f);
            Abilities.useAbility(power);
            Frames(2.2f);
            var ability = Abilities.GetAbility(power);
            Assert.True(ability.IsOnCooldown);
            // Using an ability on cooldown with enough premium clears the cooldown and charges 5,
            // leaving 2 of 7; only the next use activates it.
            Bank.Instance.addPremium(7, "test", "test");
            Abilities.useAbility(power);
            Assert.True(ability.IsReady);
            Assert.Equal(2, (int)Bank.Instance.Premium);
            Abilities.useAbility(power);
            Assert.True(ability.IsActive);
        }

        [Fact]
        public void TransientCopyRunsItsEffectWhileTheAbilityWaits()
        {
            var power = Power();
            Game(power);
            Abilities.UnlockAbility(power);
            // A level 1 transient copy doubles test.ability to 20 while the owned ability is
            // disabled; 1.2 s later the effect is gone and the ability is enabled again.
            Abilities.UseTransientAbility(power, 1);
            Assert.Equal(20, Value("test.ability"));
            Assert.True(Abilities.GetAbility(power).Data.Disabled);
            Frames(1.2f);
            Assert.Equal(10, Value("test.ability"));
            Assert.False(Abilities.GetAbility(power).Data.Disabled);
        }

        [Fact]
        public void AnEndedTransientCopyTellsItsListenersItIsNoLongerActive()
        {
            var power = Power();
            Game(power);
            Abilities.UnlockAbility(power);
            Abilities.UseTransientAbility(power, 1);
            bool active = true;
            // The copy is taken to be the last entry of Abilities; its state-change event should
            // report inactive once it ends.
            Abilities.Abilities.Last().OnStateChangeT.Event += a => active = a.IsActive;
            Frames(1.2f);
            Assert.False(active);
        }

        [Fact]
        public void AbilitiesKeepTheirStateAcrossSavesAndResetOnPrestigeUnlessTheyPersist()
        {
            var power = Power();
            var kept = Power("kept");
            kept.PersistThroughPrestige = true;
            var rage = RageDef();
            var game = Game(power, kept);
            // Two level-ups take both abilities from level 1 to 3.
            foreach (var def in new[] { power, kept })
            {
                Abilities.UnlockAbility(def);
                Abilities.levelAbility(def, 2);
            }
            Abilities.useAbility(power);
            // Saved while power is active.
            game.saveData(Time.ServerNow);

            // Reloaded with rage added although it was not in the save; power is still active at
            // level 3, giving 10 × 4 = 40.
            game = Game(power, kept, rage);
            Assert.True(Abilities.GetAbility(power).IsActive);
            Assert.Equal(40, Value("test.ability"));
            Assert.Equal(3, Abilities.GetAbility(kept).Data.Level);
            // Three taps build rage that the next save and load keep as 2.
            for (int i = 0; i < 3; i++)
                game.playerClicked(false);
            game.saveData(Time.ServerNow);

            game = Game(power, kept, rage);
            Assert.Equal(2f, ((RageData)Abilities.GetAbility(rage).Data).Rage);
            // Prestige removes power's effect, locks it and resets its level, keeps the level of
            // kept, which persists through prestige, and empties rage.
            game.prestige();
            Assert.Equal(10, Value("test.ability"));
            Assert.False(Abilities.GetAbility(power).IsUnlocked);
            Assert.Equal(1, Abilities.GetAbility(power).Data.Level);
            Assert.Equal(3, Abilities.GetAbility(kept).Data.Level);
            Assert.Equal(0f, ((RageData)Abilities.GetAbility(rage).Data).Rage);
        }

        [Fact]
        public void EquippedItemAppliesItsModifierAndUnequippingRemovesIt()
        {
            Game();
            var items = ManagerPack.GetManager<ItemManager>();
            // The default cap is equipped from the start: 10 × 2 = 20.
            Assert.Equal(20, Value("test.item"));
            Item hatItem = items.GetLoadedItem(crown);
            items.Purchase(hatItem);
            // Equipping crown unequips cap and leaves crown's modifier as the only one: 10 × 3 =
            // 30; cap can be equipped again at once because it is owned.
            items.EquipItem(hatItem);
            Assert.Equal(30, Value("test.item"));
            Assert.False(items.GetLoadedItem(cap).State.Equiped);
            Assert.Same(crown.Modifier, items.GetModifiers().Single());
            items.EquipItem(items.GetLoadedItem(cap));
            Assert.Equal(20, Value("test.item"));
        }

        [Fact]
        public void EquippedItemsComeBackWithTheirModifiersAndOnlyBoughtOnesEquip()
        {
            var game = Game();
            var items = ManagerPack.GetManager<ItemManager>();
            items.Purchase(items.GetLoadedItem(crown));
            items.EquipItem(items.GetLoadedItem(crown));
            // Reloading after this save brings back crown equipped with its modifier and cap still
            // bought.
            game.saveData(Time.ServerNow);

            Game();
            items = ManagerPack.GetManager<ItemManager>();
            Assert.Equal(30, Value("test.item"));
            Assert.True(items.GetLoadedItem(crown).State.Equiped);
            Assert.True(items.GetLoadedItem(cap).State.Purchased);
            // feather was never bought, so equipping it throws.
            Assert.Throws<Exception>(() => items.EquipItem(items.GetLoadedItem(feather)));
        }

        [Fact]
        public void AnUnboughtItemLeavesTheEquippedOneOn()
        {
            Game();
            var items = ManagerPack.GetManager<ItemManager>();
            // The failed equip leaves cap on and test.item at 20.
            Assert.Throws<Exception>(() => items.EquipItem(items.GetLoadedItem(feather)));
            Assert.True(items.GetLoadedItem(cap).State.Equiped);
            Assert.Equal(20, Value("test.item"));
        }

        private static int Register(Func<RewardData, Reward> create, RewardData data = null)
        {
            // Registers a goldType reward built by create and returns its ID; data defaults to new
            // RewardData(false).
            return RewardManager.RegisterReward(new RewardDef { Type = goldType, Create = create }, data ?? new RewardData(false));
        }

        [Fact]
        public void EachRewardTypeCreditsWhatItNames()
        {
            var game = Game();
            var items = ManagerPack.GetManager<ItemManager>();
            // Computed before collection from the max level's gold value; the relative reward is
            // expected to credit the same amount.
            BigInteger relative = BigInteger.MultiplyFloating(game.LevelManager.MaxLevel.GoldValue, 10);
            Func<RewardData, Reward>[] rewards =
            {
                d => new GoldReward(d, 7, common),
                d => new RelativeGoldReward(d, 10, common),
                d => new PremiumReward(d, 3, common),
                d => new AlternateReward(d, 4, common),
                d => new PurchaseItemReward(d, feather),
                d => new RandomItemReward(d, hat, 2),
            };
            // Each reward is registered and collected at once as instant, so its credit goes
            // straight to the bank.
            foreach (var create in rewards)
                RewardManager.CollectReward(Register(create), "test", true, CollectionType.INSTANT);

            // Gold is 7 plus the relative amount, premium 3, alternate 4; feather is bought, and
            // the random reward buys crown, after which no hat item of that ID is left.
            Assert.Equal((7 + relative).Value, Bank.Instance.Gold.Value);
            Assert.Equal(3, (int)Bank.Instance.Premium);
            Assert.Equal(4, Bank.Instance.Alternate.Value);
            Assert.True(items.GetLoadedItem(feather).State.Purchased);
            Assert.True(items.GetLoadedItem(crown).State.Purchased);
            Assert.False(RandomItemReward.HasItems(hat, 2));
        }

        [Fact]
        public void RewardsScaleCollectOnceAndDropUnlessInstant()
        {
            Game();
            var gold = new Dropper<BigInteger>();
            var premium = new Dropper<ProtectedInt>();
            RewardManager.SetDroppers(gold, premium, new Dropper<BigInteger>());
            // RewardData(2f) scales 7 to 14; collected with LERP, the drop is recorded with its
            // flag true and no gold is credited.
            int id = Register(d => new GoldReward(d, 7, common), new RewardData(2f));
            RewardManager.CollectReward(id, "test", false, CollectionType.LERP);
            Assert.Equal(Tuple.Create(14.0, true), Tuple.Create(gold.Drops[0].Item1.Value, gold.Drops[0].Item2));
            // A collected reward can't be collected a second time.
            Assert.Throws<Exception>(() => RewardManager.CollectReward(id, "test"));

            // This one can be collected twice: 3 scaled by 0.5 drops as 2 each time, not instant
            // on the first; after the second it is gone.
            int multi = Register(d => new PremiumReward(d, 3, common), new RewardData(0.5f, true));
            RewardManager.CollectReward(multi, "test", false);
            RewardManager.CollectReward(multi, "test");
            Assert.Equal(new[] { 2, 2 }, premium.Drops.Select(p => (int)p.Item1));
            Assert.False(premium.Drops[0].Item2);
            Assert.Null(RewardManager.GetReward(multi));
            Assert.Equal(0, Bank.Instance.Gold.Value);
        }

        [Fact]
        public void RewardsSurviveSavesAndRelativeGoldFollowsTheLevelUntilFrozen()
        {
            var game = Game();
            int gold = Register(d => new GoldReward(d, 7, common));
            int relative = Register(d => new RelativeGoldReward(d, 10, common));
            int frozen = Register(d => new RelativeGoldReward(d, 10, common));
            int item = Register(d => new RandomItemReward(d, hat, 2));
            // Freezing keeps the reward's shown value fixed.
            RewardManager.FreezeReward(frozen);
            string before = RewardManager.GetReward(frozen).Value;
            game.saveData(Time.ServerNow);

            game = Game();
            // After reload the reward's type resolves to the static goldType, and a new
            // registration gets an ID above every loaded one.
            Assert.Same(goldType, RewardManager.GetReward(gold).Data.Definition.Type);
            Assert.True(Register(d => new GoldReward(d, 1, common)) > item);
            // At level 20 the unfrozen relative reward shows the new max-level amount, while the
            // frozen one still shows its old text.
            game.LevelManager.DebugChangeLevel(20);
            BigInteger expected = BigInteger.MultiplyFloating(game.LevelManager.MaxLevel.GoldValue, 10);
            Assert.Equal(expected.ToReadable(4), RewardManager.GetReward(relative).Value);
            Assert.Equal(before, RewardManager.GetReward(frozen).Value);
            RewardManager.CollectReward(gold, "test", true, CollectionType.INSTANT);
            RewardManager.CollectReward(relative, "test", true, CollectionType.INSTANT);
            // Collected instantly, gold is 7 plus the new amount; the random item reward then buys
            // crown.
            Assert.Equal((7 + expected).Value, Bank.Instance.Gold.Value);
            RewardManager.CollectReward(item, "test");
            Assert.True(ManagerPack.GetManager<ItemManager>().GetLoadedItem(crown).State.Purchased);
        }
}
}
