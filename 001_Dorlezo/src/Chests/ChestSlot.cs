using System;
using Dorlezo.Util;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Chests
{
    /// <summary>
    /// A slot that holds one chest, and the premium it costs to open the chest early.
    /// </summary>
    public class ChestSlot
    {
        public readonly DockyardEvent OnStateChange = new DockyardEvent();
        public readonly DockyardEvent OnCostChange = new DockyardEvent();

        private readonly IChestData data;
        private int lastCost;

        internal ChestSlot(SlotState state, IChestData data)
        {
            State = state;
            this.data = data;
            lastCost = CurrentCost;
        }

        public SlotState State { get; private set; }

        /// <summary>
        /// CostPerPeriod for each started period of the time left; an unopened chest that has
        /// not started costs its whole unlock time, an unlocked one nothing.
        /// </summary>
        public int CurrentCost
        {
            get
            {
                TimeSpan left;
                switch (State.Status)
                {
                    case SlotStatus.PendingStart:
                    case SlotStatus.Enqueued:
                        left = State.ChestDefinition.UnlockTime;
                        break;
                    case SlotStatus.Unlocking:
                        left = State.UnlockTime - Time.ServerNow;
                        break;
                    default:
                        return 0;
                }
                if (left <= TimeSpan.Zero)
                    return 0;
                return (int)Math.Ceiling(left.TotalMinutes / data.CostPeriodMinutes) * data.CostPerPeriod;
            }
        }

        public string CurrentCostText { get { return CurrentCost.ToString(); } }

        /// <summary>
        /// An unlock runs from start, or from now.
        /// </summary>
        internal void Set(SlotStatus status, IChestDefinition chest, DateTime start = default(DateTime))
        {
            State.Status = status;
            State.ChestDefinition = chest;
            State.ChestGUID = chest == null ? null : chest.GUID;
            if (status == SlotStatus.Unlocking)
                State.UnlockTime = (start == default(DateTime) ? Time.ServerNow : start) + chest.UnlockTime;
            OnStateChange.Fire();
            CheckCost();
        }

        /// <summary>
        /// Reports a change of CurrentCost since the last check.
        /// </summary>
        internal void CheckCost()
        {
            int cost = CurrentCost;
            if (cost == lastCost)
                return;
            lastCost = cost;
            OnCostChange.Fire();
        }
    }
}
