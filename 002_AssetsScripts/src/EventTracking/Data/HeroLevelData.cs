using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// This is the data used when checking the player's hero levels to see if an event trigger should be activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Hero Level Up", fileName = "On Hero Level Up")]
    public class HeroLevelData : EventTriggerData, IHeroLevelData
    {
        #region Serialized Properties

        /// <summary>
        /// This is the amount of hero levels needed to trigger the event.
        /// </summary>
        [SerializeField]
        private int m_levelCount;

        #endregion

        #region Properties

        /// <summary>
        /// Number of hero levels required before the event triggers.
        /// </summary>
        public int LevelCount
        {
            get { return m_levelCount; }
        }

        #endregion
    }
}
