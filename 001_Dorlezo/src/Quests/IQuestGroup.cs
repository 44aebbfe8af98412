namespace Dorlezo.Quests
{
    /// <summary>
    /// Quests of one group (e.g. the daily quests) are abandoned or removed together.
    /// </summary>
    public interface IQuestGroup
    {
        string ID { get; }
    }
}
