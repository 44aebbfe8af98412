namespace Assets.Scripts.EventTracking
{
    using Dorlezo.EventTracking;
    using UnityEngine;
    using Utilities;

    /// <summary>
    /// This is the base class for any event trigger data.
    /// </summary>
    public abstract class EventTriggerData : SerializableObject, IEventTriggerData
    {
        #region Serialized Properties

        /// <summary>
        /// This is the key value for the serialized data which will be stored during runtime.
        /// </summary>
        [SerializeField]
        protected string serializationKey;

        /// <summary>
        /// Determines if the maximum triggers value should be impacted by the game difficulty.
        /// </summary>
        [SerializeField]
        protected bool difficultyAffectsTriggerCount;

        /// <summary>
        /// Determines if the event can only trigger once the player has reached a maximum level.
        /// </summary>
        [SerializeField]
        protected bool maxLevelRequired;

        /// <summary>
        /// This is the timeframe the trigger will check for active conditions.
        /// </summary>
        [SerializeField]
        protected float pollingPeriod = 1f;

        /// <summary>
        /// This is the maximum amount of times this event trigger can be executed.
        /// </summary>
        [SerializeField]
        protected int maximumTriggers = 1;
        #endregion

        #region Properties

        /// <summary>
        /// The key used to store this trigger's data at runtime; it defaults to the asset name and
        /// can only be set from within the same assembly.
        /// </summary>
        public string SerializationKey
        {
            get { return serializationKey; }
            internal set { serializationKey = value; }
        }

        public float PollingPeriod
        {
            get { return pollingPeriod; }
        }

        public int MaximumTriggers
        {
            get { return maximumTriggers; }
        }

        public bool DifficultyAffectsTriggerCount
        {
            get { return difficultyAffectsTriggerCount; }
        }

        public bool MaxLevelRequired
        {
            get { return maxLevelRequired; }
        }

        /// <summary>
        /// This is a percentage from 0-1 determining what difficulty this trigger is using.
        /// </summary>
        public float Difficulty { get; set; }

        #endregion

        /// <summary>
        /// Runs only in the editor, so an asset created outside the inspector can still carry an
        /// empty key.
        /// </summary>
        private void OnValidate()
        {
            if (string.IsNullOrEmpty(serializationKey))
                serializationKey = name;
        }

        /// <summary>
        /// This checks if the trigger's requirements are met for the game to start tracking it.
        /// </summary>
        /// <returns>True, if the trigger can be initialized and listened to.</returns>
        public virtual bool IsAvailable()
        {
            // By default a trigger is always available; subclasses override this to add
            // requirements.
            return true;
        }
    }
}
