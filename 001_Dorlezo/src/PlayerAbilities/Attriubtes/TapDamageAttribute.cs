/*
 * Computes the player's tap damage and its upgrade cost for a level, from balance registry values
 * plus the heroes' tap damage bump. Results are cached per absolute level in two dictionaries.
 * Both caches are cleared when the level changes, on prestige and when their multiplier changes;
 * the value cache is also cleared when the heroes' tap bump changes. Level changes and multiplier
 * changes fire OnLevelChange so views can refresh.
 */
using Dorlezo.Heros;
using Dorlezo.Heros.Attributes;
using Dorlezo.GameMath;

using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using Dorlezo.Util.Store;

using NordeVex.Encryption;

using System.Collections.Generic;

namespace Dorlezo.PlayerAbilities.Attriubtes
{
    public class TapDamageAttribute : IPlayerAttribute<BigInteger>
    {
        private const string NAME = "Player Level";

        private HeroManager heros;

        #region balance
        private Balance.DynamicValue<int> damageStart = Balance.Registry.GetValue<int>("player.damage.start");
        private Balance.DynamicValue<Rational> damageBase = Balance.Registry.GetValue<Rational>("player.damage.base");
        private Balance.DynamicValue<Rational> damageMultiplier = Balance.Registry.GetValue<Rational>("player.damage.multiplier");

        private Balance.DynamicValue<int> costStart = Balance.Registry.GetValue<int>("player.damage.cost-start");
        private Balance.DynamicValue<Rational> costBase = Balance.Registry.GetValue<Rational>("player.damage.cost-base");
        private Balance.DynamicValue<Rational> costMultiplier = Balance.Registry.GetValue<Rational>("player.damage.cost-multiplier");
        #endregion

        private ProtectedInt m_level;

        /// <summary>
        /// Keyed by the absolute target level, not by the offset passed in.
        /// </summary>
        private readonly Dictionary<int, BigInteger> m_cost_cache
            = new Dictionary<int, BigInteger>();

        private readonly Dictionary<int, BigInteger> m_values_cache
            = new Dictionary<int, BigInteger>();

        public readonly DockyardEvent OnLevelChange = new DockyardEvent();

        internal TapDamageAttribute(int level)
        {
            this.heros = Management.ManagerPack.GetManager<HeroManager>();
            HeroManager.m_tap_bump_changed += TapBumpChanged;

            this.m_level = level;

            damageMultiplier.OnValueChange.StrippedEvent += () =>
            {
                m_values_cache.Clear();
                OnLevelChange.Fire();
            };

            costMultiplier.OnValueChange.StrippedEvent += () =>
            {
                m_cost_cache.Clear();
                OnLevelChange.Fire();
            };
        }

        public string Name { get { return NAME; } }
        public string Description { get { return CurrentLevelValue.ToReadable(4, 2) + " DPT"; } }

        public bool IsUnlocked { get { return m_level > 0; } }
        public int Level { get { return m_level; } }
        public BigInteger CurrentLevelValue { get { return getLevelValue(0); } }
        public BigInteger NextLevelValue { get { return getLevelValue(1); } }
        public BigInteger LevelValueDifference { get { return NextLevelValue - CurrentLevelValue; } }
        /// <summary>
        /// The cost of the next level, i.e. what calculateCost gives for Level + 1.
        /// </summary>
        public BigInteger Cost { get { return getLevelDiffCost(1); } }

        private void TapBumpChanged()
        {
            m_values_cache.Clear();
        }

        public void increaseLevel(int amount)
        {
            m_level += amount;

            m_cost_cache.Clear();
            m_values_cache.Clear();
            OnLevelChange.Fire();
        }

        public void Prestige()
        {
            // Prestige returns to level 1, not 0, so the attribute stays unlocked.
            m_level = 1;

            m_cost_cache.Clear();
            m_values_cache.Clear();
            OnLevelChange.Fire();
        }

        public BigInteger getLevelDiffCost(int level_diff)
        {
            // The offset becomes an absolute level, e.g. at Level 10 a diff of 1 looks up and
            // stores level 11.
            int diffLvl = level_diff + Level;
            if (m_cost_cache.ContainsKey(diffLvl))
                return m_cost_cache[diffLvl];

            BigInteger cost = calculateCost(diffLvl);
            m_cost_cache[diffLvl] = cost;
            return cost;
        }

        public BigInteger getLevelValue(int level_diff)
        {
            int diffLvl = Level + level_diff;
            if (m_values_cache.ContainsKey(diffLvl))
                return m_values_cache[diffLvl];

            BigInteger value = calculateValue(diffLvl);
            m_values_cache[diffLvl] = value;
            return value;
        }

        /// <summary>
        /// Both branches give the value at Level + level_diff minus the current value; the first
        /// reads the cached entry directly.
        /// </summary>
        public BigInteger getLevelDiffValue(int level_diff)
        {
            int diffLvl = level_diff + Level;
            if (m_values_cache.ContainsKey(diffLvl))
                return m_values_cache[diffLvl] - getLevelValue(0);

            return getLevelValue(level_diff) - getLevelValue(0);
        }

        private BigInteger calculateValue(int level)
        {
            // damage = level × base^level × multiplier + start + hero bump, e.g. level 2, base
            // 1.5, multiplier 1, start 5 and bump 0 give 2 × 2.25 + 5 = 9.5 before conversion to
            // BigInteger.
            double damage = (double)level * System.Math.Pow(damageBase.Value.ToDouble(), (double)level) * damageMultiplier.Value.ToDouble()
                + (double)(int)damageStart.Value + heros.CalculateTapDamageBump().Value;

            // A negative result throws, with the inputs in the message, instead of returning a
            // value.
            if (damage < 0)
                throw new System.Exception("Invalid Damage Calculated!\n"
                    + level + " * ((" + damageBase + ")^" + level + ") * " + damageMultiplier + " + " + damageStart + " = " + damage + "\n"
                    + "rounded: " + damage);

            return new BigInteger(damage);
        }

        public BigInteger calculateCost(int level)
        {
            // The leading factor is costStart + level, capped at 25, e.g. costStart 5 at level 3
            // gives 8, and from level 20 on it stays 25.
            int costStartMultiplier = (int)System.Math.Min(25, costStart.Value + (double)level);
            // Then cost = factor × costBase^(level − 1) × costMultiplier, e.g. 8 × 1.1² × 1 =
            // 9.68.
            double cost = (double)costStartMultiplier * System.Math.Pow(costBase.Value.ToDouble(), (double)(level - 1)) * costMultiplier.Value.ToDouble();
            return new BigInteger(cost);
        }
    }
}
