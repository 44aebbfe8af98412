using Dorlezo.Util;

namespace Dorlezo.DailyRewards
{
    /// <summary>
    /// The reward of one day of the check-in cycle.
    /// </summary>
    public class DailyReward
    {
        public readonly DockyardEvent OnStateChange = new DockyardEvent();

        private readonly DailyRewardsManager manager;

        internal DailyReward(DailyRewardsManager manager, IDailyRewardDefinition definition, DailyRewardState state)
        {
            this.manager = manager;
            Definition = definition;
            State = state;
        }

        public IDailyRewardDefinition Definition { get; private set; }

        public DailyRewardState State { get; private set; }

        /// <summary>
        /// Whether this is the reward of the day daysFromToday days from today (0 is today).
        /// </summary>
        public bool DaysReward(int daysFromToday)
        {
            return manager.DayIndex(daysFromToday) == State.DayNumber - 1;
        }
    }

    /// <summary>
    /// The saved state of a daily reward: the reward registered for it, its day in the cycle, and
    /// whether it was collected in the current cycle.
    /// </summary>
    public class DailyRewardState
    {
        public int RewardID { get; set; }

        public int DayNumber { get; set; }

        public bool Collected { get; set; }
    }
}
