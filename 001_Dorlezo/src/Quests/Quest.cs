using System;
using Dorlezo.EventTracking;
using Dorlezo.Managers;
using Dorlezo.Rewards;
using Dorlezo.Util;

namespace Dorlezo.Quests
{
    /// <summary>
    /// A quest in play. Once accepted it follows its trigger: each firing is one step of
    /// progress, and when the trigger concludes the quest is complete and can be turned in for its
    /// reward. Each change of its life is reported to analytics.
    /// </summary>
    public class Quest
    {
        private bool invalid;

        public Quest(QuestData data)
        {
            Data = data;
            if (data.State == QuestState.ACCEPTED)
                Track();
        }

        public QuestData Data { get; private set; }

        private string TrackingKey { get { return "quest " + Data.Definition.SerializationKey; } }

        /// <summary>
        /// An accepted quest whose trigger can no longer be met fails.
        /// </summary>
        public void Update()
        {
            if (Data.State == QuestState.ACCEPTED && !Data.Definition.Trigger.IsAvailable())
            {
                EventTracker.Unsubscribe(TrackingKey);
                Data.State = QuestState.FAILED;
                Report(Analytics.Instance.QuestFailed);
            }
        }

        public void Accept()
        {
            Data.State = QuestState.ACCEPTED;
            Track();
            Report(Analytics.Instance.QuestAccepted);
        }

        public void TurnIn()
        {
            if (Data.State != QuestState.COMPLETE)
                throw new Exception("Quest '" + Data.Definition.SerializationKey + "' is not complete");
            RewardManager.CollectReward(Data.RewardID, Data.Definition.SerializationKey);
            Data.State = QuestState.TURNED_IN;
            Report(Analytics.Instance.QuestCompleted);
        }

        /// <summary>
        /// Marks the quest as given up by the game rather than by the player.
        /// </summary>
        public void Invalidate()
        {
            invalid = true;
        }

        public void Abandon()
        {
            EventTracker.Unsubscribe(TrackingKey);
            Data.State = QuestState.ABANDONED;
            Report(invalid ? (Action<string, string, int, int>)Analytics.Instance.QuestDiscarded : Analytics.Instance.QuestCanceled);
        }

        /// <summary>
        /// An uncollected reward goes with the quest.
        /// </summary>
        public void Remove()
        {
            EventTracker.Unsubscribe(TrackingKey);
            if (Data.State != QuestState.TURNED_IN)
                RewardManager.RemoveReward(Data.RewardID);
            Report(Analytics.Instance.QuestRemoved);
        }

        /// <summary>
        /// Moves an offered quest between acceptable and not acceptable.
        /// </summary>
        public void SetAvailable(bool available)
        {
            Data.State = available ? QuestState.PENDING_ACCEPTANCE : QuestState.AVAILABLE;
        }

        private void Track()
        {
            EventTracker.Subscribe(TrackingKey, Data.Definition.Trigger, () => Data.Progress++,
                () => Data.State = QuestState.COMPLETE, Data.Progress);
        }

        private void Report(Action<string, string, int, int> hook)
        {
            var game = GameManager.Instance;
            hook(Data.Definition.Group.ID, Data.Definition.Trigger.GetType().Name,
                game.PlayerManager.PrestigeCount, game.LevelManager.MaxLevel.LevelNumber);
        }
    }
}
