namespace Dorlezo.EventTracking
{
    /// <summary>
    /// Settings of a trigger: how often it is checked, how many times it may fire, and when it may
    /// be tracked at all. Each trigger kind adds its condition in Dorlezo.EventTracking.Triggers.
    /// </summary>
    public interface IEventTriggerData
    {
        string SerializationKey { get; }

        /// <summary>
        /// Seconds between checks of the condition.
        /// </summary>
        float PollingPeriod { get; }

        int MaximumTriggers { get; }

        bool DifficultyAffectsTriggerCount { get; }

        /// <summary>
        /// Only counts while the player plays at the highest level reached.
        /// </summary>
        bool MaxLevelRequired { get; }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        float Difficulty { get; set; }

        bool IsAvailable();
    }
}
