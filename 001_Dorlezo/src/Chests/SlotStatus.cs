namespace Dorlezo.Chests
{
    public enum SlotStatus
    {
        /// <summary>
        /// Holds a chest whose unlock has not been started.
        /// </summary>
        PendingStart = 0,
        Unlocking = 1,
        /// <summary>
        /// Waits for the chest unlocking before it.
        /// </summary>
        Enqueued = 2,
        /// <summary>
        /// Unlocked, waiting to be opened.
        /// </summary>
        PendingOpen = 3,
        Empty = 4,
        LOCKED = Unlocking,
        UNLOCKED = PendingOpen
    }
}
