using Assets.Scripts.EventTracking;
using Assets.Scripts.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.EventTracking;
using Dorlezo.Quests;
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A quest: the event it waits for and the reward it pays, saved under the asset's GUID.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Quests/Quest")]
    public class QuestDefinition : SerializableObject, IQuestDefinition
    {
        [SerializeField]
        private QuestGroup group;
        [SerializeField]
        private EventTriggerData trigger;
        [SerializeField]
        private RewardDefinition reward;

        public string SerializationKey
        {
            get { return GUID; }
        }

        public IQuestGroup Group
        {
            get { return group; }
        }

        public IEventTriggerData Trigger
        {
            get { return trigger; }
        }

        public IRewardDefinition Reward
        {
            get { return reward; }
        }
    }
}
