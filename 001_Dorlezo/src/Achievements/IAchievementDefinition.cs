namespace Dorlezo.Achievements
{
    /// <summary>
    /// An achievement, saved under SerializationName; its States are its tiers in order.
    /// </summary>
    public interface IAchievementDefinition
    {
        string Name { get; }

        string SerializationName { get; }

        string Description { get; }

        IAchievementState[] States { get; }
    }
}
