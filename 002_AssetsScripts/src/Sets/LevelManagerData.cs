/*
 * Exposes the inspector-set enemy spawn delay to the level manager through its nested data
 * interface, returning the value as stored.
 */
using System;
using Assets.Scripts.Management;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Sets;
using UnityEngine;

namespace Assets.Scripts.Sets {
    [Serializable]
    public class LevelManagerData : ManagerData, LevelManager.ILevelManagerData {
        #region Inspector

        [SerializeField]
        private float          enemySpawnDelay;

        #endregion

        public float EnemySpawnDelay { get { return enemySpawnDelay; } }
    }
}
