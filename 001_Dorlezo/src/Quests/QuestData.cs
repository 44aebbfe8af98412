using Dorlezo.Rewards;

namespace Dorlezo.Quests
{
    /// <summary>
    /// The saved part of a quest: its definition, state, the triggers fired so far and the reward
    /// registered for it.
    /// </summary>
    public class QuestData
    {
        private QuestData() { }

        public QuestData(IQuestDefinition definition)
        {
            Definition = definition;
            State = QuestState.PENDING_ACCEPTANCE;
            RewardID = RewardManager.RegisterReward(definition.Reward, new RewardData(1f));
        }

        public IQuestDefinition Definition { get; private set; }

        public QuestState State { get; internal set; }

        public int Progress { get; internal set; }

        public int RewardID { get; private set; }
    }
}
