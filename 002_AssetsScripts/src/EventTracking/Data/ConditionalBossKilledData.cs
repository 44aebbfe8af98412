namespace Assets.Scripts.EventTracking.Data
{
    using Dorlezo.EventTracking.Triggers;
    using UnityEngine;

    /// <summary>
    /// This is the data used to define under what conditions a boss can be killed for the associated event to be activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Conditional Boss Kill", fileName = "On Conditional Boss Kill")]
    public class ConditionalBossKilledData : EventTriggerData, IConditionalBossKilledData
    {
        #region Serialized Properties

        /// <summary>
        /// Determines if the boss must be killed without the player using their abilities during the fight.
        /// </summary>
        [SerializeField]
        private bool withoutAbilities;

        /// <summary>
        /// Determines if the player attack can be ignored during the boss fight.
        /// </summary>
        [SerializeField]
        private bool withoutPlayerAttack;

        /// <summary>
        /// Determines if the heroes can be ignored during the boss fight.
        /// </summary>
        [SerializeField]
        private bool withoutHeros;

        #endregion

        /// <summary>
        /// When true, the boss must be killed without the player using their abilities during the
        /// fight.
        /// </summary>
        public bool WithoutAbilities
        {
            get { return withoutAbilities; }
        }

        /// <summary>
        /// When true, the player attack can be ignored during the boss fight.
        /// </summary>
        public bool WithoutPlayerAttack
        {
            get { return withoutPlayerAttack; }
        }

        /// <summary>
        /// When true, the heroes can be ignored during the boss fight.
        /// </summary>
        public bool WithoutHeros
        {
            get { return withoutHeros; }
        }
    }
}
