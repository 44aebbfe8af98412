using Dorlezo.Enemies;
using Dorlezo.Enemies.Bosses;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Util;

namespace Dorlezo.Managers
{
    /// <summary>
    /// The enemy being fought. LevelManager spawns it; damage from heroes, taps, swipes and the
    /// clone takes its health, and at zero it dies and drops its gold (the Bank is credited when
    /// the coins are collected, not here). A timed enemy's clock runs down in tick unless
    /// PauseTime is set.
    /// </summary>
    public static class EnemyManager
    {
        public static readonly DockyardEvent<IEnemy, int> m_enemy_spawned = new DockyardEvent<IEnemy, int>();
        public static readonly DockyardEvent<ITimedEnemy, int> m_timed_spawned = new DockyardEvent<ITimedEnemy, int>();
        public static readonly DockyardEvent<BigInteger, IEnemy, bool, float> m_player_damage_enemy = new DockyardEvent<BigInteger, IEnemy, bool, float>();
        public static readonly DockyardEvent<BigInteger, IEnemy> m_hero_damage_enemy = new DockyardEvent<BigInteger, IEnemy>();
        public static readonly DockyardEvent<DamageSource> m_player_damage = new DockyardEvent<DamageSource>();
        public static readonly DockyardEvent<IEnemy> m_enemy_died = new DockyardEvent<IEnemy>();
        public static readonly DockyardEvent<ITimedEnemy> m_enemy_timer_expired = new DockyardEvent<ITimedEnemy>();
        public static readonly DockyardEvent<ITimedEnemy> m_enemy_timer_changed = new DockyardEvent<ITimedEnemy>();
        public static readonly DockyardEvent<BigInteger, EnemyType> m_enemy_drop_gold = new DockyardEvent<BigInteger, EnemyType>();

        private static Enemy m_enemy;

        public static IEnemy Enemy { get { return m_enemy; } }

        public static bool EnemyExists { get { return m_enemy != null; } }

        public static bool PauseTime { get; set; }

        /// <summary>
        /// The new enemy replaces the current one, which neither dies nor drops gold.
        /// </summary>
        internal static void spawn(Enemy enemy, int level)
        {
            m_enemy = enemy;
            var timed = enemy as ITimedEnemy;
            if (timed != null)
                m_timed_spawned.Fire(timed, level);
            else
                m_enemy_spawned.Fire(enemy, level);
        }

        internal static void clear()
        {
            m_enemy = null;
        }

        public static void damageEnemy(BigInteger damage, bool crit, DamageSource source, float magnitude)
        {
            var enemy = m_enemy;
            if (enemy == null)
                return;

            enemy.damage(damage);
            if (source == DamageSource.HERO)
            {
                m_hero_damage_enemy.Fire(damage, enemy);
            }
            else
            {
                m_player_damage_enemy.Fire(damage, enemy, crit, magnitude);
                m_player_damage.Fire(source);
            }

            if (enemy.IsDead && m_enemy == enemy)
            {
                m_enemy = null;
                m_enemy_died.Fire(enemy);
                m_enemy_drop_gold.Fire(enemy.GoldValue, enemy.EnemyType);
                ManagerPack.GetManager<LevelManager>().enemyDied(enemy);
            }
        }

        /// <summary>
        /// Runs the clock of a timed enemy; when it runs out the enemy leaves without dying.
        /// </summary>
        internal static void tick(float delta_time)
        {
            var boss = m_enemy as Boss;
            if (boss == null || PauseTime)
                return;

            boss.tick(delta_time);
            m_enemy_timer_changed.Fire(boss);
            if (boss.RemainingTime <= 0 && m_enemy == boss)
            {
                m_enemy = null;
                m_enemy_timer_expired.Fire(boss);
                ManagerPack.GetManager<LevelManager>().bossTimerExpired(boss);
            }
        }
    }
}
