using System;
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Management;
using Dorlezo.Rewards;
using Dorlezo.Util;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.DailyRewards
{
    /// <summary>
    /// A cycle of daily rewards, one per server day: checking in collects the day's reward, once
    /// a day. Missing a day starts the cycle over at day 1, and so does finishing it.
    /// </summary>
    public class DailyRewardsManager : Manager<DailyRewardsManagerState, IManagerData>
    {
        public readonly DockyardEvent OnStateChange = new DockyardEvent();

        public DailyReward[] Rewards { get; private set; }

        public bool CheckedInToday { get { return State.LastCheckIn.Date == Time.ServerNow.Date; } }

        /// <summary>
        /// Now when today's reward waits, else the start of the next server day.
        /// </summary>
        public DateTime NextCheckInTime
        {
            get { return CheckedInToday ? Time.ServerNow.Date.AddDays(1) : Time.ServerNow; }
        }

        protected override void Start()
        {
            Rewards = new DailyReward[0];
            Time.DayRollover.StrippedEvent += DayChanged;
        }

        /// <summary>
        /// Saved rewards are kept when the definitions are as many as before.
        /// </summary>
        public void LoadDefinitions(IDailyRewardDefinition[] definitions)
        {
            if (State.Rewards.Count != definitions.Length)
            {
                State.Rewards.ForEach(r => RewardManager.RemoveReward(r.RewardID));
                State.Rewards = definitions.Select((d, i) => new DailyRewardState { DayNumber = i + 1, RewardID = Register(d) }).ToList();
                State.NextDay = 0;
            }
            Rewards = definitions.Select((d, i) => new DailyReward(this, d, State.Rewards[i])).ToArray();
            DayChanged();
        }

        /// <summary>
        /// Lets the check-in popup show.
        /// </summary>
        public void EnableRewards()
        {
            State.Enabled = true;
        }

        public bool ReadyToPopup()
        {
            return State.Enabled && Time.HasConnection && !CheckedInToday;
        }

        /// <summary>
        /// Collects today's reward; does nothing when it is collected already. The day gets a
        /// fresh reward for the next cycle.
        /// </summary>
        public void CheckIn()
        {
            if (CheckedInToday || Rewards.Length == 0)
                return;
            DayChanged();
            var reward = Rewards[State.NextDay];
            RewardManager.CollectReward(reward.State.RewardID, "daily-reward");
            reward.State.RewardID = Register(reward.Definition);
            reward.State.Collected = true;
            State.LastCheckIn = Time.ServerNow;
            State.NextDay = (State.NextDay + 1) % Rewards.Length;
            reward.OnStateChange.Fire();
            OnStateChange.Fire();
        }

        /// <summary>
        /// The index of the reward daysFromToday days from today.
        /// </summary>
        internal int DayIndex(int daysFromToday)
        {
            int today = CheckedInToday ? State.NextDay - 1 : State.NextDay;
            return ((today + daysFromToday) % Rewards.Length + Rewards.Length) % Rewards.Length;
        }

        /// <summary>
        /// A missed day, or a new cycle, starts over at day 1 with nothing collected.
        /// </summary>
        private void DayChanged()
        {
            if (CheckedInToday || Rewards.Length == 0)
                return;
            bool missed = State.LastCheckIn.Date.AddDays(1) < Time.ServerNow.Date;
            if (missed)
                State.NextDay = 0;
            if (State.NextDay == 0 && Rewards.Any(r => r.State.Collected))
                foreach (var reward in Rewards)
                {
                    reward.State.Collected = false;
                    reward.OnStateChange.Fire();
                }
            OnStateChange.Fire();
        }

        private static int Register(IDailyRewardDefinition definition)
        {
            return RewardManager.RegisterReward(definition.Reward, new RewardData(1f));
        }

        internal override string Key { get { return "daily-rewards"; } }
    }

    public class DailyRewardsManagerState : ManagerState
    {
        public List<DailyRewardState> Rewards { get; set; }
        public int NextDay { get; set; }
        public DateTime LastCheckIn { get; set; }
        public bool Enabled { get; set; }

        internal override void InitialSetup()
        {
            Rewards = new List<DailyRewardState>();
            LastCheckIn = DateTime.MinValue;
        }
    }
}
