/*
 * Base class for levels: holds the level and stage numbers and derives enemy health and gold from
 * tuning values read through Registry. Health grows by one power below a crossover level and by
 * another above it, and gold is a level-dependent fraction of that health. Subclasses supply the
 * level type, stage pattern, next level and enemies, calling the base buildEnemy to refresh the
 * cached health and gold.
 */
namespace Dorlezo.Levels
{
    using Dorlezo.Balance;
    using Dorlezo.Enemies;
    using Dorlezo.GameMath;
    using Dorlezo.Managers;
    using Dorlezo.Util;
    using Dorlezo.Util.LitJson;
    using NordeVex.Encryption;
    using System;

    public abstract class Level : ILevel, ILevelOperations
    {
        [SerializeField]
        protected int m_max_stages;
        [SerializeField]
        protected ProtectedInt m_level_number = 0;
        [SerializeField]
        protected ProtectedInt m_stage_number = 0;

        protected BigInteger m_health;
        protected BigInteger m_gold;

        internal Level(int level_number, int stage_count, int current_stage, LevelState state)
        {
            // The level number is set before gold is computed, since both gold and health read
            // LevelNumber.
            this.State = state;
            m_level_number = level_number;
            m_stage_number = current_stage;
            m_max_stages = stage_count;
            m_gold = calculateGoldValue();
        }

        public abstract LevelType LevelType { get; }
        public abstract bool CanGrind { get; }

        public int LevelNumber
        {
            get
            {
                return m_level_number;
            }
        }
        public int CurrentStage
        {
            get
            {
                return m_stage_number;
            }
        }
        public int MaxStages
        {
            get
            {
                return m_max_stages;
            }
        }
        /// <summary>
        /// True once the stage number reaches or passes the stage count.
        /// </summary>
        public bool IsLastStage
        {
            get
            {
                return m_stage_number >= m_max_stages;
            }
        }

        public LevelState State
        {
            get;
            set;
        }

        protected static DynamicValue<int> baseHealth = Registry.GetValue<int>("levels.health-base");
        protected static DynamicValue<Rational> healthMultiplier = Registry.GetValue<Rational>("levels.health-multiplier");
        protected static DynamicValue<Rational> healthMod = Registry.GetValue<Rational>("levels.health-mod");
        protected static DynamicValue<Rational> healthModLate = Registry.GetValue<Rational>("levels.health-mod-late");
        protected static DynamicValue<int> lateCrossover = Registry.GetValue<int>("levels.late-crossover");

        // Enemy Health
        public BigInteger EnemyHealth
        {
            get
            {
                // Until m_health is set, each read computes health afresh without storing it; only
                // buildEnemy fills the field.
                if (!m_health.Initialized)
                {
                    return calculateLevelHealth();
                }
                return m_health;
            }
        }

        public BigInteger GoldValue
        {
            get
            {
                // Unlike health, a computed gold value is kept, because calculateGoldValue writes
                // m_gold.
                if (!m_gold.Initialized)
                {
                    return calculateGoldValue();
                }
                return m_gold;
            }
        }

        /// <summary>
        /// Stages advance only while the level is PROGRESSING.
        /// </summary>
        public virtual void nextStage()
        {
            if (this.State == LevelState.PROGRESSING)
            {
                m_stage_number++;
            }
        }

        /// <summary>
        /// Health is base plus multiplier times mod to the power min(crossover, level) times
        /// lateMod to the power max(0, level minus crossover). With a crossover of 100, level 120
        /// uses mod^100 and lateMod^20, while level 50 uses mod^50 and lateMod^0, which is 1.
        /// </summary>
        public virtual BigInteger calculateLevelHealth()
        {
            double healthModCalc = Math.Pow(healthMod.Value.ToDouble(), Math.Min((int)lateCrossover, LevelNumber));
            double healthModLateCalc = Math.Pow(healthModLate.Value.ToDouble(), Math.Max(0, LevelNumber - (int)lateCrossover));
            double health = (int)baseHealth + healthMultiplier.Value.ToDouble() * healthModCalc * healthModLateCalc;
            var result = new BigInteger(health);
            LevelManager.Log("enemy health", result);
            return result;
        }

        protected static DynamicValue<float> superLootChance = Registry.GetValue<float>("enemies.super-loot.chance");

        /// <summary>
        /// Gold per health point grows by 0.00045 per level up to level 157, then stays fixed:
        /// level 10 gives 0.0245, so 1000 health gives 24.5 before conversion. Results below 1
        /// become 1, and the result is cached in m_gold.
        /// </summary>
        public BigInteger calculateGoldValue()
        {
            BigInteger max_health = calculateLevelHealth();
            int l = Math.Min(LevelNumber, 157);

            double goldPerHealth = (0.02 + 0.00045 * l);
            double goldValue = (max_health.Value * goldPerHealth);
            var result = new BigInteger(goldValue);

            if (result < 1)
            {
                result = 1;
            }

            m_gold = result;
            return result;
        }

        /// <summary>
        /// Refreshes the cached health and gold and returns null; subclasses build the actual enemy
        /// after calling it.
        /// </summary>
        public virtual Enemy buildEnemy(bool allowSuperLoot)
        {
            m_health = calculateLevelHealth();
            m_gold = calculateGoldValue();
            return null;
        }

        public abstract EnemyType[] getStagePattern();

        public abstract Level nextLevel();

        /// <summary>
        /// Caps the stage at MaxStages; lower values are used as given.
        /// </summary>
        internal void setStage(int stage)
        {
            m_stage_number = Math.Min(stage, MaxStages);
        }
    }
}
