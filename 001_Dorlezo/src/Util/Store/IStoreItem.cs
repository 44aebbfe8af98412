namespace Dorlezo.Util.Store
{
    /// <summary>
    /// Something the store sells.
    /// </summary>
    public interface IStoreItem
    {
        string Name { get; }
    }
}
