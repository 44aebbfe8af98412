namespace Dorlezo.Quests
{
    public enum QuestState
    {
        /// <summary>
        /// Offered, but not to be accepted while no quest points are left.
        /// </summary>
        AVAILABLE = 0,
        /// <summary>
        /// Offered and waiting to be accepted.
        /// </summary>
        PENDING_ACCEPTANCE = 1,
        ACCEPTED = 2,
        /// <summary>
        /// Its trigger has concluded; waiting to be turned in.
        /// </summary>
        COMPLETE = 3,
        TURNED_IN = 4,
        ABANDONED = 5,
        /// <summary>
        /// Its trigger could no longer be met.
        /// </summary>
        FAILED = 6
    }
}
