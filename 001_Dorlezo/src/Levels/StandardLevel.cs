namespace Dorlezo.Levels
{
    using Dorlezo.Enemies;
    using Dorlezo.Enemies.Bosses;
    using Dorlezo.Managers;

    /// <summary>
    /// A normal level: STAGE_COUNT stages of standard enemies, the last one a timed boss. It can
    /// grind its last stage after the boss is failed or left.
    /// </summary>
    public class StandardLevel : Level
    {
        private const int STAGE_COUNT = 10;
        private const int BOSS_HEALTH_MOD = 10;
        private const int BOSS_GOLD_MOD = 5;
        private const int SUPER_LOOT_GOLD_MOD = 10;

        public StandardLevel(int level_number) : base(level_number, STAGE_COUNT, 1, LevelState.PROGRESSING) { }

        public override LevelType LevelType { get { return LevelType.NORMAL; } }

        public override bool CanGrind { get { return true; } }

        public override EnemyType[] getStagePattern()
        {
            var pattern = new EnemyType[MaxStages];
            pattern[MaxStages - 1] = EnemyType.BOSS;
            return pattern;
        }

        /// <summary>
        /// Reaching the last stage starts the boss fight.
        /// </summary>
        public override void nextStage()
        {
            base.nextStage();
            if (State == LevelState.PROGRESSING && IsLastStage)
                State = LevelState.BOSS_TIME;
        }

        public override Enemy buildEnemy(bool allowSuperLoot)
        {
            base.buildEnemy(allowSuperLoot);
            if (State == LevelState.BOSS_TIME)
                return new Boss(m_health * BOSS_HEALTH_MOD, m_gold * BOSS_GOLD_MOD, false, false);
            if (allowSuperLoot && GameManager.Random.NextDouble() < superLootChance.Value)
                return new Enemy(m_health, m_gold * SUPER_LOOT_GOLD_MOD, EnemyType.SuperLoot);
            return new Enemy(m_health, m_gold);
        }

        public override Level nextLevel()
        {
            return new StandardLevel(LevelNumber + 1);
        }
    }
}
