namespace Dorlezo.Achievements
{
    public enum AchievementStatus
    {
        /// <summary>
        /// The current tier is not reached yet.
        /// </summary>
        Progressing = 0,
        /// <summary>
        /// The current tier is reached and waits to be collected.
        /// </summary>
        Waiting = 1,
        /// <summary>
        /// Every tier is collected.
        /// </summary>
        Complete = 2
    }
}
