using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data.Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data used when checking the player's ability usage to see if an event trigger should be activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Player Ability", fileName = "On Ability Use")]
    public class UsePlayerAbilityData : EventTriggerData, IUseAbilityData
    {
        #region Serialized Properties

        /// <summary>
        /// This is the amount of times to use an ability to trigger the event.
        /// </summary>
        [SerializeField]
        private int m_useCount;

        #endregion

        #region Properties

        /// <summary>
        /// Number of ability uses required before the event triggers; the backing field is
        /// m_useCount.
        /// </summary>
        public int UseCounts
        {
            get { return m_useCount; }
        }

        #endregion
    }
}
