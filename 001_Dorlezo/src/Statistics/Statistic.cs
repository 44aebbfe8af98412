namespace Dorlezo.Statistics
{
    /// <summary>
    /// The counted statistics. Saved entries are keyed by these names, and Unity fields hold the
    /// values, so neither may change.
    /// </summary>
    public enum Statistic
    {
        QUESTS_FINISHED = 0,
        ChestsOpened = 1
    }
}
