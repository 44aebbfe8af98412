/*
 * Attaches handlers to the game's events once, on the first Subscribe, and turns each event into a
 * per-kind amount passed to Count. A timed-enemy spawn notes the fight's start and clears the
 * three attack flags, which damage and ability events then set and EnemyDied reads.
 */
using Dorlezo.Enemies;
using Dorlezo.EventTracking.Triggers;
using System.Linq;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerAbilities;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.EventTracking
{
    /// <summary>
    /// The game events the triggers count. A boss fight runs from the boss's spawn to its death;
    /// what attacked it meanwhile decides the conditional boss kills.
    /// </summary>
    public static partial class EventTracker
    {
        private static bool hooked;
        private static float bossSpawnTime;
        private static bool abilityUsed, playerAttacked, herosAttacked;

        private static void HookGame()
        {
            // Subscribe calls this each time; a second set of handlers would count every event
            // twice.
            if (hooked)
                return;
            hooked = true;

            EnemyManager.m_timed_spawned.Event += (enemy, level) =>
            {
                bossSpawnTime = Time.SecondsSinceStart;
                abilityUsed = playerAttacked = herosAttacked = false;
            };
            EnemyManager.m_player_damage_enemy.StrippedEvent += () => playerAttacked = true;
            EnemyManager.m_hero_damage_enemy.StrippedEvent += () => herosAttacked = true;
            EnemyManager.m_enemy_died.Event += EnemyDied;
            LevelManager.m_level_completed.StrippedEvent += () => Count(d => d is ILevelBeatenData ? 1 : 0);
            Bank.m_gold_balance_change.Event += (balance, delta) =>
            {
                // Only gains count: a gain of 500 adds 500 to each counting gold trigger, while
                // spending adds nothing.
                if (delta > 0)
                    Count(d => d is IGoldAcquiredData ? delta.Value : 0);
            };
            AbilityManager.m_ability_used.StrippedEvent += () =>
            {
                abilityUsed = true;
                Count(d => d is IUseAbilityData ? 1 : 0);
            };
        }

        /// <summary>
        /// The levels of all heroes together, read when polled since heroes come and go with the
        /// game.
        /// </summary>
        private static int HeroLevels()
        {
            var heros = ManagerPack.GetManager<HeroManager>();
            return heros == null ? 0 : heros.Heros.Sum(h => h.Level);
        }

        private static void EnemyDied(IEnemy enemy)
        {
            bool boss = enemy is ITimedEnemy;
            float fight = Time.SecondsSinceStart - bossSpawnTime;
            Count(d =>
            {
                var kills = d as IEnemiesKilledData;
                if (kills != null)
                    return !kills.MustBeSuperLoot || enemy.EnemyType == EnemyType.SuperLoot ? 1 : 0;
                if (!boss)
                    return 0;
                var fast = d as IFastBossKillData;
                // A boss killed 12 seconds after its spawn counts for a MaximumTime of 15, but not
                // for 10.
                if (fast != null)
                    return fight <= fast.MaximumTime ? 1 : 0;
                var conditional = d as IConditionalBossKilledData;
                if (conditional != null)
                    return (conditional.WithoutAbilities && abilityUsed) || (conditional.WithoutPlayerAttack && playerAttacked)
                        || (conditional.WithoutHeros && herosAttacked) ? 0 : 1;
                // The checks return at the first interface matched, so data of several kinds
                // counts only as the first.
                return d is IBossKilledData ? 1 : 0;
            });
        }
    }
}
