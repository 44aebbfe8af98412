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
        public Func<Ability, AbilityData, PlayerAbility> Create;
        public Func<AbilityData> Default = () => AbilityData.Default;
        public string GUID { get; set; }
        public string Name { get { return GUID; } }
        public AbilityData DefaultData { get { return Default(); } }
        public PlayerAbility createInstance(AbilityData data) { return Create(this, data); }
        public IAbilityDefinition[] BlockWhileActive { get; set; } = new IAbilityDefinition[0];
        public int ResetCost { get { return 5; } }
        public bool PersistThroughPrestige { get; set; }
        public float Duration { get; set; } = 2;
        public float Cooldown { get { return 3; } }
        public float StartDelay { get { return 0; } }
        public float ScalingStart { get { return 0; } }
        public float ScalingValue { get; set; } = 1;
        public float ScalingOffset { get { return 0; } }
        public BigInteger InitialCost { get { return 10; } }
        public float CostBase { get { return 2; } }
    }

    public class RegistryAbilityDef : Ability, IRegistryAbilityDefinition
    {
        public string RegistryValue { get { return "test.ability"; } }
        public string ReadableName { get { return "Power"; } }
        public Modification Modification { get { return Modification.Multiply; } }
    }

    public class DamageAbilityDef : Ability, IDamageEnemyAbility
    {
        public float DamageDelay { get { return 0.5f; } }
    }

    public class Named
    {
        public string GUID { get; set; }
        public string Name { get { return GUID; } }
    }

    public class Category : Named, ICategoryDefinition { }

    public class Rarity : Named, IRarityDefinition
    {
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
        public bool Rewardable { get; set; } = true;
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
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-air-" + Guid.NewGuid() + ".json");
        private float time;

        private static readonly Category hat = new Category { GUID = "hat" };
        private static readonly Rarity common = new Rarity { GUID = "common", ID = 1 }, rare = new Rarity { GUID = "rare", ID = 2 };
        private static readonly ItemDef cap = Item("cap", common, 2), feather = Item("feather", common, 4), crown = Item("crown", rare, 3);
        private static readonly RewardType goldType = new RewardType { GUID = "gold" };

        private readonly List<Tuple<BigInteger, bool>> hits = new List<Tuple<BigInteger, bool>>();
        private readonly List<DamageSource> sources = new List<DamageSource>();

        public AbilityItemRewardTests()
        {
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
            Time.Init(new DateTime(2020, 1, 1, 12, 0, 0), 0);
            EnemyManager.m_player_damage_enemy.Event += Hit;
            EnemyManager.m_player_damage.Event += sources.Add;
        }

        public void Dispose()
        {
            EnemyManager.m_player_damage_enemy.Event -= Hit;
            EnemyManager.m_player_damage.Event -= sources.Add;
            File.Delete(prefs);
        }

        private void Hit(BigInteger damage, IEnemy enemy, bool crit, float magnitude)
        {
            hits.Add(Tuple.Create(damage, crit));
        }

        private static ItemDef Item(string name, Rarity rarity, float multiplier)
        {
            return new ItemDef { GUID = name, Category = hat, Rarity = rarity, Modifier = new Boost { RegistryValue = "test.item", Modification = Modification.Multiply, Value = new FloatValue(multiplier) } };
        }

        private static GameManager Game(params IAbilityDefinition[] abilities)
        {
            var data = new GameData();
            data.Abilities = new AbilitySettings { Definitions = abilities };
            data.Items = new ItemSettings
            {
                Items = { { hat, new IItemDefinition[] { cap, feather, crown } } },
                DefaultItems = { { hat, cap } },
            };
            data.Rewards = new RewardSettings { Types = new IRewardTypeDefinition[] { goldType } };
            var values = ((RegistrySettings)data.Registry).BaseValues;
            foreach (var key in new[] { "duration-multiplier", "cooldown-multiplier", "cost-multiplier" })
                values.Add("player.abilities." + key, new FloatValue(1));
            values.Add("player.rage.max-rage", new IntegerValue(3));
            values.Add("player.rage.rage-per-tap", new IntegerValue(1));
            values.Add("player.rage.damage-multiplier", new FloatValue(2));
            values.Add("player.rage.active-burn-rate", new FloatValue(1));
            values.Add("player.rage.tap-interval", new FloatValue(1));
            values.Add("test.ability", new FloatValue(10));
            values.Add("test.item", new FloatValue(10));
            return new GameManager(data, false);
        }

        private void Frames(float seconds, float step = 0.1f)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++)
            {
                time += step;
                Time.Update(step, time);
                GameManager.Instance.update();
            }
        }

        private static AbilityManager Abilities { get { return ManagerPack.GetManager<AbilityManager>(); } }

        private static float Value(string key) { return Registry.GetValue<float>(key).Value; }

        /// <summary>
        /// Unlocks and levels the ability, uses it, and runs it through its active time and its
        /// cooldown; whileActive checks its effect and afterwards that the effect is gone.
        /// </summary>
        private void Cycle(Ability def, Action whileActive, Action afterwards)
        {
            PlayerAbility ability = Abilities.GetAbility(def);
            Abilities.useAbility(def);
            Assert.False(ability.IsActive);

            IAbilityDefinition used = null;
            Action<IAbilityDefinition> onUsed = d => used = d;
            AbilityManager.m_ability_used.Event += onUsed;
            Abilities.UnlockAbility(def);
            Abilities.levelAbility(def, 1);
            Assert.Equal(2, ability.Data.Level);
            Assert.Equal(20, ability.Cost.Value);
            Abilities.useAbility(def);
            AbilityManager.m_ability_used.Event -= onUsed;
            Assert.Same(def, used);
            Assert.True(ability.IsActive);

            whileActive();
            Frames(def.Duration + 0.2f - time);
            Assert.True(ability.IsOnCooldown);
            afterwards();
            Frames(def.Duration + def.Cooldown + 0.4f - time);
            Assert.True(ability.IsReady);
        }

        [Fact]
        public void RegistryAbilityChangesItsValueOnlyWhileActive()
        {
            var def = new RegistryAbilityDef { GUID = "power", Create = (d, a) => new RegistryAbility((RegistryAbilityDef)d, a) };
            Game(def);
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
            try
            {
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
            var def = new Ability { GUID = "rage", Create = (d, a) => new Rage(d, a as RageData ?? new RageData(a)), Default = () => new RageData(DateTime.MaxValue, 1, AbilityState.Available) };
            var game = Game(def);
            var rage = Abilities.GetAbility(def);
            Assert.True(rage.IsUnlocked);
            Abilities.levelAbility(def, 1);

            game.swipeRecognized(0, 0);
            Assert.Empty(hits);
            for (int i = 0; i < 3; i++)
                game.playerClicked(false);
            Assert.True(rage.IsOnCooldown);
            game.playerClicked(false);
            Assert.False(rage.IsOnCooldown);
            Frames(0.6f);

            Abilities.useAbility(def);
            Assert.True(rage.IsActive);
            hits.Clear();
            game.swipeRecognized(0, 0);
            Assert.Equal((hits[0].Item2 ? 4 : 2) * 2 * 3, hits[0].Item1.Value);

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
    }
}
