using System;
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Levels;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Rewards;
using Dorlezo.Statistics;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Chests
{
    /// <summary>
    /// The chest slots. A completed level drops a chest into a free slot, at most once per
    /// ChestDropTime; the first TutorialLength drops are the tutorial chest, later ones are drawn
    /// by Weight, or by PrestigeWeight once the player has prestiged. One chest unlocks at a time:
    /// started while another unlocks, a chest is enqueued and starts when that one is unlocked.
    /// Opening a chest registers one of its rewards, drawn by ChooseWeight, for the display to
    /// collect.
    /// </summary>
    public class ChestManager : Manager<ChestManagerState, IChestManagerData>
    {
        public static readonly DockyardEvent<IChestDefinition> OnChestDropped = new DockyardEvent<IChestDefinition>();
        public static readonly DockyardEvent OnChestFailed = new DockyardEvent();
        public static readonly DockyardEvent<ChestSlot, int> OnChestOpened = new DockyardEvent<ChestSlot, int>();
        public static readonly DockyardEvent<ChestSlot> OnChestPickup = new DockyardEvent<ChestSlot>();
        public static readonly DockyardEvent OnChestTimerFinish = new DockyardEvent();

        public ChestSlot[] Slots { get; private set; }

        protected override void Start()
        {
            while (State.Slots.Count < Data.ChestSlots)
                State.Slots.Add(new SlotState());
            var chests = Data.Chests.Concat(new[] { Data.TutorialChest }).Where(c => c != null).ToArray();
            foreach (var state in State.Slots.Where(s => s.Full))
                state.ChestDefinition = chests.First(c => c.GUID == state.ChestGUID);
            Slots = State.Slots.Take(Data.ChestSlots).Select(s => new ChestSlot(s, Data.ChestData)).ToArray();

            LevelManager.m_level_completed.Event += LevelCompleted;
        }

        internal override void Update()
        {
            ChestSlot unlocked;
            while ((unlocked = Slots.FirstOrDefault(s => s.State.Status == SlotStatus.Unlocking && Time.ServerNow >= s.State.UnlockTime)) != null)
            {
                // The next chest starts when this one was done, so time away unlocks a queue.
                var done = unlocked.State.UnlockTime;
                unlocked.Set(SlotStatus.PendingOpen, unlocked.State.ChestDefinition);
                OnChestTimerFinish.Fire();
                StartNext(done);
            }
            foreach (var slot in Slots)
                slot.CheckCost();
        }

        private void LevelCompleted(ILevel level)
        {
            // A manager of an earlier game stays subscribed; only the current one drops.
            if (ManagerPack.GetManager<ChestManager>() == this)
                DropChest(false);
        }

        /// <summary>
        /// Drops a chest at once, if a slot is free (developer button).
        /// </summary>
        public void TempDropChest()
        {
            DropChest(true);
        }

        private void DropChest(bool anyTime)
        {
            var slot = Slots.FirstOrDefault(s => s.State.Empty);
            if (slot == null || (!anyTime && Time.ServerNow - State.LastDrop < Data.ChestDropTime))
            {
                OnChestFailed.Fire();
                return;
            }

            IChestDefinition chest;
            if (State.ChestsDropped < Data.TutorialLength)
                chest = Data.TutorialChest;
            else if (GameManager.Instance.PlayerManager.PrestigeCount > 0)
                chest = Data.Chests.RandomByWeight(c => c.PrestigeWeight);
            else
                chest = Data.Chests.RandomByWeight(c => c.Weight);
            State.ChestsDropped++;
            State.LastDrop = Time.ServerNow;

            slot.Set(SlotStatus.PendingStart, chest);
            OnChestDropped.Fire(chest);
            OnChestPickup.Fire(slot);
        }

        public void StartCountdown(ChestSlot slot)
        {
            if (slot.State.Status != SlotStatus.PendingStart)
                return;
            bool busy = Slots.Any(s => s.State.Status == SlotStatus.Unlocking);
            slot.Set(busy ? SlotStatus.Enqueued : SlotStatus.Unlocking, slot.State.ChestDefinition);
        }

        /// <summary>
        /// Opens the chest whatever its status: one of its rewards is registered and reported with
        /// the slot, which is then emptied.
        /// </summary>
        public void OpenSlot(ChestSlot slot)
        {
            var chest = slot.State.ChestDefinition;
            var choice = chest.Rewards.Where(r => r.Reward.Available).RandomByWeight(r => r.ChooseWeight);
            int rewardID = RewardManager.RegisterReward(choice.Reward, new RewardData(1f));
            bool unlocking = slot.State.Status == SlotStatus.Unlocking;

            OnChestOpened.Fire(slot, rewardID);
            StatisticsManager.AddToStatistic(Statistic.ChestsOpened, 1);
            slot.Set(SlotStatus.Empty, null);
            if (unlocking)
                StartNext(Time.ServerNow);
        }

        /// <summary>
        /// Opens the chest now for its current cost in premium, which a free chest does not charge.
        /// </summary>
        public void OpenWithPremium(ChestSlot slot)
        {
            var chest = slot.State.ChestDefinition;
            if (!chest.Free)
                Bank.Instance.consumePremium(slot.CurrentCost, "chest", chest.DisplayName);
            OpenSlot(slot);
        }

        private void StartNext(DateTime start)
        {
            var next = Slots.FirstOrDefault(s => s.State.Status == SlotStatus.Enqueued);
            if (next != null)
                next.Set(SlotStatus.Unlocking, next.State.ChestDefinition, start);
        }

        internal override string Key { get { return "Chests"; } }
    }

    public class ChestManagerState : ManagerState
    {
        public List<SlotState> Slots { get; private set; }
        public int ChestsDropped { get; set; }
        public DateTime LastDrop { get; set; }

        internal override void InitialSetup()
        {
            Slots = new List<SlotState>();
            LastDrop = DateTime.MinValue;
        }
    }
}
