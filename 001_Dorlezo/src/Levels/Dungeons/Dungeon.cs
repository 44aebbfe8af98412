/*
 * A six-stage level that starts at stage 1, does not allow grinding and has no following level.
 * Stages alternate between the cleared and boss states. Enemies take the base level health and
 * gold, scaled by multipliers chosen from a three-step cycle based on the level number.
 */
namespace Dorlezo.Levels.Dungeons
{
    using Dorlezo.Enemies;
    using Dorlezo.Enemies.Bosses;
    using System;

    public class Dungeon : Level
    {
        /// <summary>
        /// The three arrays are indexed together by boss_index in buildEnemy.
        /// </summary>
        private static readonly int[] BOSS_HEALTH_MODS = { 10, 15, 20 };
        private static readonly int[] HEALTH_MODS = { 4, 6, 8 };
        private static readonly int[] GOLD_MODS = { 1, 1, 25 };

        public Dungeon(int level_number) : base(level_number, 6, 1, LevelState.PROGRESSING) { }

        public override LevelType LevelType
        {
            get
            {
                return LevelType.DUNGEON;
            }
        }

        public override bool CanGrind { get { return false; } }

        public override EnemyType[] getStagePattern()
        {
            return new EnemyType[] { EnemyType.STANDARD, EnemyType.MINI_BOSS, EnemyType.STANDARD, EnemyType.MINI_BOSS, EnemyType.STANDARD, EnemyType.BOSS };
        }

        private const float HEALTH_PER_LEVEL_MOD = 1.57f;

        /// <summary>
        /// Odd stage numbers give CLEARED and even ones BOSS_TIME: from stage 1 the next stage is
        /// 2, in BOSS_TIME, then 3, in CLEARED.
        /// </summary>
        public override void nextStage()
        {
            m_stage_number++;
            this.State = (m_stage_number % 2 == 1) ? LevelState.CLEARED : LevelState.BOSS_TIME;
        }

        public override Enemy buildEnemy(bool allowSuperLoot)
        {
            // The base call refreshes m_health and m_gold; its null return is ignored.
            base.buildEnemy(allowSuperLoot);
            // Levels 1 and 2 give index 0, levels 3 and 4 give 1, levels 5 and 6 give 2, and level
            // 7 wraps back to 0. On level 5 a boss has 20 times the health and 25 times the gold,
            // and a normal enemy 8 times the health.
            int boss_index = ((LevelNumber - 1) / 2) % BOSS_HEALTH_MODS.Length;
            if (State == LevelState.BOSS_TIME)
            {
                // The logged health is the base value, before the multiplier.
                Console.WriteLine("(OX) Build Boss with Health: {0}", m_health.ToReadable(extraDigits: 2));
                return new Boss(m_health * BOSS_HEALTH_MODS[boss_index], m_gold * GOLD_MODS[boss_index], !IsLastStage, true);
            }
            else
            {
                Console.WriteLine("(OX) Build Enemy with Health: {0}", m_health.ToReadable(extraDigits: 2));
                return new Enemy(m_health * HEALTH_MODS[boss_index], m_gold);
            }
        }

        public override Level nextLevel()
        {
            return null;
        }

    }
}
