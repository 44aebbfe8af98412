namespace Dorlezo.Rewards
{
    /// <summary>
    /// A kind of reward (gold, premium, an item...), known by its GUID.
    /// </summary>
    public interface IRewardTypeDefinition
    {
        string GUID { get; }
        string Name { get; }
    }
}
