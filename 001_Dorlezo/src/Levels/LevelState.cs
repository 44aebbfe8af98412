namespace Dorlezo.Levels
{
    /// <summary>
    /// Where a level is. Callers spell the states in several ways; the names of one state are
    /// aliases with the same value. A level progresses through its stages (Level), fights its
    /// timed boss (Boss), or grinds its last stage after a failed boss (Timer) or after leaving
    /// the boss (Offer). A dungeon marks its normal stages Offer and its boss stages Boss.
    /// </summary>
    public enum LevelState
    {
        Level = 0,
        PROGRESSING = Level,

        Boss = 1,
        BOSS_TIME = Boss,
        ALIVE = Boss,

        Timer = 2,
        DUNGEON = Timer,

        Offer = 3,
        CLEARED = Offer
    }
}
