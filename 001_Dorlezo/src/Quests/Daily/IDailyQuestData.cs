using Dorlezo.Management;

namespace Dorlezo.Quests.Daily
{
    /// <summary>
    /// The daily quests: each server day QuestsPerDay quests drawn from Quests replace the ones of
    /// Group from the day before.
    /// </summary>
    public interface IDailyQuestData : IManagerData
    {
        IQuestGroup Group { get; }

        IQuestDefinition[] Quests { get; }

        int QuestsPerDay { get; }
    }
}
