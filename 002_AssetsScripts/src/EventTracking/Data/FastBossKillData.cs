using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data used when checking if the player has beaten a boss fast enough to trigger an event.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Fast Boss Kill", fileName = "On Fast Boss Kill")]
    public class FastBossKillData : EventTriggerData, IFastBossKillData
    {
        #region Serialized Properties

        /// <summary>
        /// This is the maximum boss kill time in seconds.
        /// </summary>
        [SerializeField]
        private float maximumTime;

        #endregion

        /// <summary>
        /// Upper limit, in seconds, on how long the boss fight may take for the event to trigger.
        /// </summary>
        public float MaximumTime
        {
            get { return maximumTime; }
        }
    }
}
