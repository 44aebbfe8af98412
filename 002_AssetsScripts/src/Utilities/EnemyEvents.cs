/*
 * Turns EnemyManager's static enemy events into inspector UnityEvents for kills, spawns, critical
 * hits and expired timers. Handlers are added in Start and removed in OnDestroy, so an instance
 * only reacts between the two. Boss kills and timer failures are split by whether the current
 * level is a dungeon.
 */
using Dorlezo.Enemies;
using Dorlezo.GameMath;
using Dorlezo.Levels;
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities
{
    public class EnemyEvents : MonoBehaviour
    {
        [Header("Kills")]
        [SerializeField]
        private UnityEvent bossKilled;

        [SerializeField]
        private UnityEvent minibossKilled;

        [SerializeField]
        private UnityEvent dungeonBossKilled;

        [SerializeField]
        private UnityEvent enemyKilled;

        [Header("Spawns")]
        [SerializeField]
        private UnityEvent minibossSpawn;

        [SerializeField]
        private UnityEvent bossSpawn;

        [SerializeField]
        private UnityEvent enemySpawn;

        [SerializeField]
        [Header("Damage")]
        private UnityEvent enemyCrit;

        [Header("Other")]
        [SerializeField]
        private UnityEvent standardTimerFailed;

        [SerializeField]
        private UnityEvent dungeonTimerFailed;

        // The handlers, kept so OnDestroy can unsubscribe them.
        private System.Action<IEnemy> onEnemyDied;
        private System.Action<ITimedEnemy, int> onTimedSpawned;
        private System.Action<IEnemy, int> onEnemySpawned;
        private System.Action<BigInteger, IEnemy, bool, float> onPlayerDamageEnemy;
        private System.Action<ITimedEnemy> onTimerExpired;

        private void Start()
        {
            // Every death ends with enemyKilled, so a boss or miniboss death raises two
            // UnityEvents.
            EnemyManager.m_enemy_died.Event += onEnemyDied = enemy =>
            {
                if (enemy.EnemyType == EnemyType.Boss)
                {
                    // The level type is read at the moment of death, from whichever level is
                    // current then.
                    if (ManagerPack.GetManager<LevelManager>().CurrentLevel.LevelType ==
                        LevelType.Dungeon)
                    {
                        dungeonBossKilled.Invoke();
                    }
                    else
                    {
                        bossKilled.Invoke();
                    }
                }

                if (enemy.EnemyType == EnemyType.Miniboss)
                {
                    minibossKilled.Invoke();
                }

                enemyKilled.Invoke();
            };

            // Only timed spawns raise the boss and miniboss spawn events; a timed enemy of any
            // other type raises nothing here.
            EnemyManager.m_timed_spawned.Event += onTimedSpawned = (timedEnemy, i) =>
            {
                IEnemy enemy = timedEnemy;
                if (enemy.EnemyType == EnemyType.Miniboss)
                {
                    minibossSpawn.Invoke();
                }
                if (enemy.EnemyType == EnemyType.Boss)
                {
                    bossSpawn.Invoke();
                }
            };

            // The int argument is ignored, and every spawn raises enemySpawn.
            EnemyManager.m_enemy_spawned.Event += onEnemySpawned = (enemy, i) => enemySpawn.Invoke();

            // The damage amount, the enemy and the float argument are ignored; only the crit flag
            // matters.
            EnemyManager.m_player_damage_enemy.Event += onPlayerDamageEnemy = (damage, enemy, crit, mag) =>
            {
                if (crit)
                {
                    enemyCrit.Invoke();
                }
            };

            // Dungeon levels raise dungeonTimerFailed, and all other levels raise
            // standardTimerFailed.
            EnemyManager.m_enemy_timer_expired.Event += onTimerExpired = timedEnemy =>
            {
                if (ManagerPack.GetManager<LevelManager>().CurrentLevel.LevelType == LevelType.Dungeon)
                {
                    dungeonTimerFailed.Invoke();
                }
                else
                {
                    standardTimerFailed.Invoke();
                }
            };
        }

        /// <summary>
        /// Removes the exact delegates stored in Start; new lambdas would not match and would stay
        /// subscribed.
        /// </summary>
        private void OnDestroy()
        {
            EnemyManager.m_enemy_died.Event -= onEnemyDied;
            EnemyManager.m_timed_spawned.Event -= onTimedSpawned;
            EnemyManager.m_enemy_spawned.Event -= onEnemySpawned;
            EnemyManager.m_player_damage_enemy.Event -= onPlayerDamageEnemy;
            EnemyManager.m_enemy_timer_expired.Event -= onTimerExpired;
        }
    }
}
