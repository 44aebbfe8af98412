using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data which defines the parameters for an event trigger based on the required amount of enemies killed.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Enemies Killed", fileName = "On Enemies Killed")]
    public class EnemiesKilledData : EventTriggerData, IEnemiesKilledData
    {
        #region Serialized Properties

        /// <summary>
        /// The target amount of enemies for the trigger.
        /// </summary>
        [SerializeField]
        private int enemyCount;

        /// <summary>
        /// If positive, the enemy must be a valid loot drop enemy.
        /// </summary>
        [SerializeField]
        private bool mustBeSuperLoot;

        #endregion

        /// <summary>
        /// Number of enemies that must be killed for the trigger to activate.
        /// </summary>
        public int EnemyCount
        {
            get { return enemyCount; }
        }

        /// <summary>
        /// When true, only enemies that are valid loot drop enemies count toward EnemyCount.
        /// </summary>
        public bool MustBeSuperLoot
        {
            get { return mustBeSuperLoot; }
        }
    }
}
