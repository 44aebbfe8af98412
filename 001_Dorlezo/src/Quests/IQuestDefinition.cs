using Dorlezo.EventTracking;
using Dorlezo.Rewards;

namespace Dorlezo.Quests
{
    /// <summary>
    /// A quest of a group: accepted, it is complete once its Trigger has fired as often as it may,
    /// and turning it in pays Reward. Saved under SerializationKey, which must be unique.
    /// </summary>
    public interface IQuestDefinition
    {
        string SerializationKey { get; }

        IQuestGroup Group { get; }

        IEventTriggerData Trigger { get; }

        IRewardDefinition Reward { get; }
    }
}
