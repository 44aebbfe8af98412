namespace Dorlezo.Items
{
    /// <summary>
    /// An item slot; one item of each category is equipped at a time.
    /// </summary>
    public interface ICategoryDefinition
    {
        string GUID { get; }
        string Name { get; }
    }
}
