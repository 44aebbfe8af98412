using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data used when checking the player's level to see if an event trigger should be activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Level Complete", fileName = "On Level Complete")]
    public class LevelBeatenData : EventTriggerData, ILevelBeatenData
    {
        #region Serialized Properties

        /// <summary>
        /// This is the amount of levels to complete to trigger the event.
        /// </summary>
        [SerializeField]
        private int m_levelCount;

        #endregion

        #region Properties

        /// <summary>
        /// Number of levels that must be completed before the event triggers.
        /// </summary>
        public int LevelCount
        {
            get { return m_levelCount; }
        }

        #endregion
    }
}
