namespace Dorlezo.Items
{
    /// <summary>
    /// A rarity: a higher ID is rarer; Weight is how likely a random draw picks it.
    /// </summary>
    public interface IRarityDefinition
    {
        int ID { get; }
        float Weight { get; }
        string Name { get; }
    }
}
