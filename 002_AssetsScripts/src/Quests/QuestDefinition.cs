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
    /// A quest of a group: complete once its trigger has fired as often as it may, it pays its
    /// reward when turned in. Saved under its serialization key, which must be unique.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Quests/Quest")]
    public class QuestDefinition : SerializableObject, IQuestDefinition
    {
        [SerializeField]
        private string serializationKey;

        [SerializeField]
        private QuestGroup group;

        [SerializeField]
        private EventTriggerData trigger;

        [SerializeField]
        private RewardDefinition reward;

        public string SerializationKey { get { return serializationKey; } }

        public IQuestGroup Group { get { return group; } }

        public IEventTriggerData Trigger { get { return trigger; } }

        public IRewardDefinition Reward { get { return reward; } }
    }
}
