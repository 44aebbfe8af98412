/*
 * Records where the latest enemy can be hit and how large its hit area is, updating whenever the
 * sibling LevelSetSelector announces a new enemy. The values are static, so with several trackers
 * the last update wins.
 */
using UnityEngine;

namespace Assets.Scripts.Sets {
    [RequireComponent(typeof(LevelSetSelector))]
    public class EnemyTracker : MonoBehaviour {
        #region Inspector

        [SerializeField]
        private GameObject enemy;

        #endregion

        public static Vector3 EnemyPosition { get; private set; }
        public static float   EnemyRadius   { get; private set; }

        private void Awake() {
            GetComponent<LevelSetSelector>().OnAnyEnemy += NewEnemy;
        }

        private void NewEnemy(EnemyDefinition definition) {
            // The position is captured once per new enemy, so later movement of the enemy object
            // is not reflected.
            EnemyPosition = enemy.transform.position + definition.HitOffset;
            EnemyRadius   = definition.HitRadius;
        }
    }
}
