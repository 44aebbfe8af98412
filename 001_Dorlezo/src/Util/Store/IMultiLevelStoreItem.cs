using Dorlezo.GameMath;

namespace Dorlezo.Util.Store
{
    /// <summary>
    /// A store item bought in levels, whose value per level is a T.
    /// </summary>
    public interface IMultiLevelStoreItem<T> : IStoreItem
    {
        bool IsUnlocked { get; }

        /// <summary>
        /// The price of the single level at the current level + level_diff.
        /// </summary>
        BigInteger getLevelDiffCost(int level_diff);

        T getLevelDiffValue(int level_diff);
    }
}
