/*
 * Creates and caches enemy display objects for the current level set and shows one at a time.
 * LoadLevel must run first, because it sets the set, creates the cache and builds the random
 * picker that ShowEnemy and GetLoadedEnemy need. ShowEnemy maps an enemy type to a definition ID
 * and reuses or creates the instance for that ID. That instance becomes the current enemy that
 * Attack and KillEnemy act on.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Characters;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Enemies;
using Dorlezo.Managers;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Sets {
    public class EnemyLoader : MonoBehaviour {
        #region Inspector

        [SerializeField]
        private int                minBetweenEnemyRepeat;

        [SerializeField]
        private GameObject         enemyPrefab;

        #endregion

        private EnemyAnimation    currentEnemy;
        private LevelSet          set;
        private NonRepeatingRandom<int> randomEnemies;

        private Dictionary<int, EnemyAnimation> loadedEnemies;

        /// <summary>
        /// Attack uses currentEnemy, so ShowEnemy must have run before the first player-damage
        /// event arrives.
        /// </summary>
        private void Start() { EnemyManager.m_player_damage_enemy.StrippedEvent += Attack; }

        private void Attack() {
            currentEnemy.Attack();
        }

        /// <summary>
        /// The cache is cleared and the old instances are destroyed. Dungeons allow immediate
        /// repeats by setting the gap to 0.
        /// </summary>
        public void LoadLevel(LevelSet newSet, bool dungeon = false) {
            set = newSet;
            if(loadedEnemies == null) loadedEnemies = new Dictionary<int, EnemyAnimation>();
            // Destroy is deferred to the end of the frame, so the old objects linger until then;
            // the cache is emptied now so no later lookup returns them.
            foreach(var enemy in loadedEnemies.Values) Destroy(enemy.gameObject);
            loadedEnemies.Clear();
            var minBetween = dungeon ? 0 : minBetweenEnemyRepeat;
            randomEnemies = new NonRepeatingRandom<int>(minBetween, set.NormalIDs);
        }

        /// <summary>
        /// New instances start inactive under this object and keep their local transform, since
        /// SetParent is called with false.
        /// </summary>
        private EnemyAnimation CreateEnemy(EnemyDefinition definition) {
            var enemy = enemyPrefab.CreateInstance<EnemyAnimation>();
            enemy.SetCharacter(definition.SpineCharacter);
            enemy.transform.SetParent(transform, false);
            enemy.gameObject.SetActive(false);
            return enemy;
        }

        public EnemyDefinition ShowEnemy(EnemyType type, int setLevel, Vector2 scale, bool skipAnimation = true) {
            if(currentEnemy != null) currentEnemy.gameObject.SetActive(false);
            var definitionID = GetDefinition(type, setLevel);

            var enemyAnimation = GetLoadedEnemy(definitionID);
            enemyAnimation.gameObject.SetActive(true);

            currentEnemy = enemyAnimation;
            enemyAnimation.Spawn(scale, skipAnimation);

            return set.Enemies[definitionID];
        }

        private EnemyAnimation GetLoadedEnemy(int definitionID) {
            EnemyAnimation loaded;
            // Each ID gets one instance per loaded level, reused on every later show.
            if(loadedEnemies.TryGetValue(definitionID, out loaded))
                return loaded;
            var definition = set.Enemies[definitionID];
            var enemy = CreateEnemy(definition);
            loadedEnemies[definitionID] = enemy;
            return enemy;
        }

        private int GetDefinition(EnemyType type, int setLevel) {
            switch(type) {
                case EnemyType.Final: {
                    return set.FinalBossID;
                }
                case EnemyType.Boss: {
                    // Boss choice cycles with the set level: with three boss IDs, set level 7
                    // picks index 1. An empty boss list divides by zero.
                    return set.BossIDs[setLevel % set.BossIDs.Length];
                }
                case EnemyType.Normal: {
                    return randomEnemies.GetRandom();
                }
                case EnemyType.Bonus: {
                    return set.SuperLootID;
                }
                default: {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void KillEnemy() {
            currentEnemy.Die();
        }
    }
}
