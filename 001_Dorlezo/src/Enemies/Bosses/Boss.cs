using Dorlezo.GameMath;

namespace Dorlezo.Enemies.Bosses
{
    /// <summary>
    /// A timed enemy: a boss, or a mini-boss with a shorter time. Its time runs down only while
    /// EnemyManager ticks it.
    /// </summary>
    public class Boss : Enemy, ITimedEnemy
    {
        private const float BOSS_TIME = 30f;
        private const float MINI_BOSS_TIME = 20f;

        public Boss(BigInteger health, BigInteger gold, bool miniBoss, bool dungeon)
            : base(health, gold, miniBoss ? EnemyType.MINI_BOSS : EnemyType.BOSS)
        {
            MaxTime = miniBoss ? MINI_BOSS_TIME : BOSS_TIME;
            RemainingTime = MaxTime;
            IsDungeonBoss = dungeon;
        }

        public float RemainingTime { get; private set; }
        public float MaxTime { get; private set; }
        public bool IsDungeonBoss { get; private set; }

        internal void tick(float delta_time)
        {
            RemainingTime = System.Math.Max(0f, RemainingTime - delta_time);
        }
    }
}
