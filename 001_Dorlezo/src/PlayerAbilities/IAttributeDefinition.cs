namespace Dorlezo.PlayerAbilities
{
    /// <summary>
    /// The store entry of a player attribute, such as the tap damage level.
    /// </summary>
    public interface IAttributeDefinition
    {
        string Description { get; }
    }
}
