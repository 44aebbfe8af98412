using System;

namespace Dorlezo.Achievements
{
    /// <summary>
    /// One tier of an achievement: reached when Evaluate is true, and paying Reward premium when
    /// collected. OnProgress tells that Evaluate may have changed.
    /// </summary>
    public interface IAchievementState
    {
        event Action OnProgress;

        string GoalText { get; }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        float Progress { get; }

        string ProgressText { get; }

        int Reward { get; }

        bool Evaluate();
    }
}
