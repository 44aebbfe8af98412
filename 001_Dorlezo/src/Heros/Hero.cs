/*
 * Computes a hero's damage, level prices, attribute prices and attack timing from its definition,
 * persisted state and tunable registry values, and drives death, revival, evolution and prestige.
 * Level costs and damage values are cached by absolute level. updateDamage and updateCost clear
 * those caches and run after every change to level, attributes or evolution. Each HeroAttribute
 * shares its state object with State.AttributeStates, so unlocking or killing attributes updates
 * the persisted hero state.
 */
using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.Heros.Attributes;
using Dorlezo.Managers;
using Dorlezo.Timing;
using Dorlezo.Upgrades;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using Dorlezo.Util.Store;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorlezo.Heros
{
	public class Hero : IMultiLevelStoreItem<BigInteger>, IHero
	{
		/* Balance variables */
		private readonly DynamicValue<int> damageStart = Registry.GetValue<int>("heros.damage-start");
		private readonly DynamicValue<Rational> damageBase = Registry.GetValue<Rational>("heros.damage-base");
		private readonly DynamicValue<Rational> costBase = Registry.GetValue<Rational>("heros.cost-base");
		private readonly DynamicValue<float> attributeMultiplier = Registry.GetValue<float>("heros.attribute-cost-multiplier");
		private readonly DynamicValue<float> attackSpeedMultiplier = Registry.GetValue<float>("heros.attack-speed");
		private readonly DynamicValue<float> damageMultiplier = Registry.GetValue<float>("heros.damage-multiplier");
		private readonly DynamicValue<float> evolutionDamage = Registry.GetValue<float>("heros.evolution-damage-multiplier");
		private readonly DynamicValue<float> evolutionCost = Registry.GetValue<float>("heros.evolution-cost-multiplier");
		private readonly DynamicValue<int> evolveLevel = Registry.GetValue<int>("heros.evolve-level");
		private readonly DynamicValue<float> reviveCostPerPeriod = Registry.GetValue<float>("heros.revive-cost");
		private readonly DynamicValue<int> reviveCostPeriod = Registry.GetValue<int>("heros.revive-cost-period");

		/* Events */
		public readonly DockyardEvent OnDamageChange = new DockyardEvent();
		public readonly DockyardEvent OnLevelChange = new DockyardEvent();
		public readonly DockyardEvent OnAscend = new DockyardEvent();
		public readonly DockyardEvent OnDeath = new DockyardEvent();
		public readonly DockyardEvent OnRevive = new DockyardEvent();

		private readonly Dictionary<int, BigInteger> m_level_costs = new Dictionary<int, BigInteger>();
		private readonly Dictionary<int, BigInteger> m_level_values = new Dictionary<int, BigInteger>();

		private bool m_attack_ready;
		private BigInteger m_attribute_cost;

		public Hero(IHeroDefinition definition, HeroState state)
		{
			Definition = definition;
			State = state;


			// State.AttributeStates must be at least as long as the definition's attribute list.
			// Null entries are replaced and written back, so the attribute and the hero state
			// share one object.
			Attributes = new HeroAttribute[definition.Attributes.Length];
			for (int i=0; i<Attributes.Length; i++)
			{
				if (State.AttributeStates[i] == null)
					State.AttributeStates[i] = HeroAttributeState.Default;

				Attributes[i] = new HeroAttribute(definition.Attributes[i], State.AttributeStates[i]);
			}

			/* Damage shit */
			damageMultiplier.OnValueChange.StrippedEvent += UpdateDamageStat;
			attackSpeedMultiplier.OnValueChange.StrippedEvent += UpdateDamageStat;

			updateDamage();
			updateCost();
		}

		/* IHero */
		public IHeroDefinition Definition { get; private set; }
		public string Name { get { return Definition.Name; } }
		public BigInteger DamagePerSecond { get; set; }
		public BigInteger DamagePerAttack { get; set; }
		/// <summary>
		/// This rate includes the registry multiplier and sets attack readiness in update;
		/// updateDamage divides damage by the definition's rate without that multiplier.
		/// </summary>
		public float AttacksPerSecond { get { return Definition.AttacksPerSecond * attackSpeedMultiplier; } }
		public HeroState State { get; private set; }

		/* IMultiLevelStoreItem */
		public BigInteger Cost { get { return this.getLevelDiffCost(1); } }
		public int ReviveCost
		{
			get
			{
				TimeSpan remaining = State.RespawnTime - Time.ServerNow;
				// Rounds the remaining time up to whole periods. Example: period 10, cost 3, 25
				// minutes left gives 3 periods, so the cost is 9. Once the respawn time has
				// passed, the result is 0.
				TimeSpan roundedToNearestPeriod = TimeSpan.FromMinutes(reviveCostPeriod * Math.Ceiling(remaining.TotalMinutes / reviveCostPeriod));
				return (int)Math.Ceiling((roundedToNearestPeriod.TotalMinutes / reviveCostPeriod) * reviveCostPerPeriod);
			}
		}

		/* ILevelableStoreItem */
		public int Level { get { return State.Level; } }
		public BigInteger CurrentLevelValue { get { return DamagePerSecond; } }
		public BigInteger NextLevelValue { get { return this.getLevelValue(1); } }
		public BigInteger LevelValueDifference { get { return NextLevelValue - CurrentLevelValue; } }

		/* Hero specific accesors */
		public bool IsUnlocked { get { return State.Unlocked; } }
		public bool ReadyToAttack { get { return m_attack_ready; } }
		public TimeSpan DeathTimer { get { return State.RespawnTime - Time.ServerNow; } }
		public bool ReviveReady { get { return !State.Alive && Time.ServerNow >= State.RespawnTime; } }
		/// <summary>
		/// True only above the evolve level; level evolveLevel itself does not count as ascended.
		/// </summary>
		public bool Ascended { get { return Level > evolveLevel; } }
		public bool HasNextAttribute { get { return NextAttributeIndex >= 0 && NextAttributeIndex < Attributes.Length; } }
		public bool ReadyForNextAttribute { get { return HasNextAttribute && !(Level < LevelRequiredForAttribute(NextAttribute)); } }

		public bool ReadyToEvolve
		{
			get
			{
				return ReadyToEvolveAt(Level);
			}
		}

		public bool ReadyToEvolveAt (int level)
		{
			// Only a hero that has never evolved can evolve.
			return level >= evolveLevel && State.EvolutionCount == 0;
		}

		public int EvolveLevel { get { return evolveLevel.Value; } }
		public HeroAttribute NextAttribute { get { return Attributes[NextAttributeIndex]; } }
		public HeroAttribute[] Attributes { get; private set; }
		public BigInteger AttributeUnlockCost { get { return m_attribute_cost; } }
		public int NextAttributeIndex { get { return State.NextAttributeIndex; } }

		private void UpdateDamageStat()
		{
			updateDamage();
			OnDamageChange.Fire();
		}

		internal void updateDamage()
		{
			// A locked hero deals no damage.
			DamagePerSecond = IsUnlocked ? calculateDamagePerSecond(State.Level) : (BigInteger)0;

			float attackDuration = 1 / Definition.AttacksPerSecond;
			// Example: 100 DPS at 2 attacks per second gives 50 damage per attack.
			DamagePerAttack = DamagePerSecond * attackDuration;

			// Cached projections depend on level and attributes, so they are dropped whenever
			// damage is recomputed.
			m_level_values.Clear();
		}

		private void updateCost()
		{
			if(HasNextAttribute)
				m_attribute_cost = calculateAttributeCost(NextAttribute);
			else
				m_attribute_cost = 0;

			m_level_costs.Clear();
		}

		private BigInteger calculateDamagePerSecond(int level)
		{
			// The capped id sets the base of the non-ascended factor, while the uncapped id is
			// still used as the exponent.
			int tempBalanceId = (Definition.BalanceID > 15) ? 15 : Definition.BalanceID;

			double heroSelfImprovement = 1;
			if(Ascended)
				heroSelfImprovement = Math.Pow(0.715, Definition.BalanceID + 33);
			else
				heroSelfImprovement = Math.Pow(1 - 0.019 * tempBalanceId, Definition.BalanceID);

			// Ascended heroes restart the level curves 1000 levels lower.
			int levelAdjusted = Ascended ? level - 1000 : level;
			double myHeroImprovement = Math.Max(Math.Pow(1 - 0.096, levelAdjusted - 1) * heroSelfImprovement, -0.032467532467532464);

			/* The more you have the better it gets */
			double levelLinearFactor = Math.Pow(1.075, levelAdjusted) - 1;

			/* Cost-yps formula */
			double levelValue = calculateLevelCost(level).Value;

			// Damage is tied to the price of the same level, so costlier levels deal more.
			double levelPreBaseFactor = myHeroImprovement * levelLinearFactor * levelValue / 0.75;

			//that multiplier, how much does it multiply?
			float additionalPercent = this.Attributes.Where((HeroAttribute a) => (LevelRequiredForAttribute(a) < level || a.IsUnlocked)).Select((HeroAttribute a) => a.Definition.DamageMultiplier).Zip((float)damageMultiplier).Aggregate((float a, float b) => a * b);

			//then see it for real
			BigInteger heroSelfImprovement2 = new BigInteger(levelPreBaseFactor * additionalPercent);

			//add our starting base bonus
			return (BigInteger)damageStart + heroSelfImprovement2;
		}

		internal float CalculateTapDamageBump()
		{
			// Uses the same inclusion rule as the damage multiplier but at the current level, and
			// adds the bumps instead of multiplying them.
			return Attributes.Where((HeroAttribute a) => (LevelRequiredForAttribute(a) < State.Level || a.IsUnlocked)).Select((HeroAttribute a) => a.Definition.TapDamageBump).Sum();
		}

		private BigInteger calculateLevelCost(int level)
		{
			//we are zero indexed to make the pow work correctly
			level--;
			// The cost is InitialCost times costBase to the power of (level - 1), so level 1 costs
			// exactly InitialCost. Example: 50 with base 1.07 at level 3 gives about 57.2.
			BigInteger cost = this.Definition.InitialCost * Math.Pow(costBase.Value.ToDouble(), level);
			if (level >= evolveLevel.Value)
				cost *= evolutionCost.Value;
			return cost;
		}

		public void Strike()
		{
			EnemyManager.damageEnemy(DamagePerAttack, false, DamageSource.HERO, 1f);
		}

		public int LevelRequiredForAttribute(HeroAttribute attribute)
		{
			// Each evolution pushes every requirement up by evolveLevel levels; for example,
			// requirement 10 with evolveLevel 1000 after one evolution becomes 1010.
			return attribute.Definition.LevelRequired + evolveLevel*State.EvolutionCount;
		}

		/// <summary>
		/// Resets the attack timer and records the death and respawn times, which ReviveCost and
		/// ReviveReady read. Each attribute then removes its modifier.
		/// </summary>
		internal void die(TimeSpan duration)
		{
			State.Alive = false;
			State.Time = 0;
			State.RespawnTime = Time.ServerNow + duration;
			State.DeathTime = Time.ServerNow;

			foreach (var attribute in Attributes)
				attribute.Die();

			OnDeath.Fire();
		}

		/// <summary>
		/// HeroAttribute.Revive asserts that the attribute is dead, so this expects a prior die
		/// call.
		/// </summary>
		internal void revive()
		{
			State.Time = 0;
			State.Alive = true;

			foreach (var attribute in Attributes)
				attribute.Revive();

			OnRevive.Fire();
		}

		internal void Prestige()
		{
			// Attribute modifiers are removed before the state is reset, while they still match
			// the old state.
			removeAttributes();
			State.Prestige();

			m_level_costs.Clear();
			m_level_values.Clear();

			updateDamage();
			updateCost();

			OnLevelChange.Fire();
		}

		/* Update logic: Run on Update believe it or not, but Hero Shit happens in Updates (Main Loop) */
		public void update(float delta_time)
		{
			State.Time += delta_time;

			// Example: at 0.5 attacks per second, the hero is ready 2 seconds after its last
			// attack or miss. Dead heroes never become ready.
			if (!ReadyToAttack && State.Alive && State.Time >= 1/this.AttacksPerSecond)
				m_attack_ready = true;
		}

		internal void Attack()
		{
			m_attack_ready = false;
			State.Time = 0;
		}

		internal void MissAttack()
		{
			m_attack_ready = false;
			State.Time = 0;
		}

		public void increaseLevel(int amount)
		{
			// Leveling a locked hero fails the assertion; unlock sets Unlocked first for this
			// reason.
			Assert.True(IsUnlocked, "Hero muct be unlocked!");
			State.Level += amount;
			updateDamage();
			updateCost();

			//Fire off any changes events here.
			OnLevelChange.Fire();
		}

		public void unlock()
		{
			State.Unlocked = true;
			increaseLevel(1);
		}

		public void unlockAttribute()
		{
			// Does not check HasNextAttribute, so callers must; an index past the end throws.
			HeroAttribute attribute = Attributes[NextAttributeIndex];
			attribute.unlockAttribute();
			State.NextAttributeIndex += 1;

			updateDamage();
			updateCost();

			OnLevelChange.Fire();
		}

		/// <summary>
		/// An attribute costs the level price of its required level, scaled by the attribute cost
		/// multiplier.
		/// </summary>
		private BigInteger calculateAttributeCost(HeroAttribute attribute)
		{
			BigInteger cost = calculateLevelCost(LevelRequiredForAttribute(attribute));
			cost = BigInteger.MultiplyFloating(cost, attributeMultiplier.Value);
			return cost;
		}

		/// <summary>
		/// Returns the price of the single target level, not the sum of the levels in between; Cost
		/// uses a difference of 1.
		/// </summary>
		public BigInteger getLevelDiffCost(int level_diff)
		{
			int level = level_diff + State.Level;

			if (m_level_costs.ContainsKey(level))
				return m_level_costs[level];

			BigInteger cost = calculateLevelCost(level);
			m_level_costs[level] = cost;

			return cost;
		}
		public BigInteger getLevelValue(int level_diff)
		{
			int level = State.Level + level_diff;

			if (m_level_values.ContainsKey(level))
				return m_level_values[level];

			BigInteger value = calculateDamagePerSecond(level);
			m_level_values[level] = value;

			return value;
		}

		/// <summary>
		/// Gives the DPS gain over the current level, which store listings show as the upgrade's
		/// value.
		/// </summary>
		public BigInteger getLevelDiffValue(int level_diff)
		{
			int level = level_diff + State.Level;

			if (m_level_values.ContainsKey(level))
				return m_level_values[level] - DamagePerSecond;
			else
				return getLevelValue(level_diff) - DamagePerSecond;
		}

		public int EvolutionModifier
		{
			get { return State.EvolutionCount; }
		}

		public int EvolutionCount
		{
			get { return State.EvolutionCount; }
		}

		/// <summary>
		/// Raises the level by one past the evolve level and relocks all attributes. Their
		/// requirements have now shifted by evolveLevel, so updateCost prices the first attribute
		/// again.
		/// </summary>
		public void evolve()
		{
			State.EvolutionCount += 1;
			State.Level += 1;

			removeAttributes();

			updateCost();
			updateDamage();

			OnAscend.Fire();
		}

		private void removeAttributes()
		{
			foreach (var attri in Attributes)
				attri.resetAttribute();

			State.NextAttributeIndex = 0;
		}
	}
}
