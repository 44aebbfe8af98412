using Assets.Scripts.Utilities.Properties;
using Dorlezo.EventTracking.Triggers;
using Dorlezo.GameMath;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data used when checking the player's current gold to see if an event trigger should be activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Gold Acquired", fileName = "On Gold Acquired")]
    public class GoldAcquiredData : EventTriggerData, IGoldAcquiredData
    {
        #region Serialized Properties

        //Beyond 100%, enemies will be dropping more gold than normal, and since it just resets to 0 when going over.
        [SerializeField]
        private float enemyGoldMultiplier;

        [SerializeField]
        private UnityBigInteger targetGold;

        #endregion

        /// <summary>
        /// Serialized through a Unity wrapper because BigInteger itself is not serializable by
        /// Unity.
        /// </summary>
        public BigInteger TargetGold
        {
            get { return targetGold.Value; }
        }

        /// <summary>
        /// Multiplier applied to enemy gold; values above one mean enemies drop more gold than
        /// normal.
        /// </summary>
        public float EnemyGoldMultiplier
        {
            get { return enemyGoldMultiplier; }
        }
    }
}
