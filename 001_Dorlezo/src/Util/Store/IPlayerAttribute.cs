namespace Dorlezo.Util.Store
{
    /// <summary>
    /// A levelled attribute of the player that the store sells.
    /// </summary>
    public interface IPlayerAttribute<T> : IMultiLevelStoreItem<T>
    {
    }
}
