using Dorlezo.Balance;
using Dorlezo.Util;

namespace Dorlezo.Items
{
    /// <summary>
    /// An item of a category, with the modifier it applies while equipped.
    /// </summary>
    public interface IItemDefinition
    {
        string GUID { get; }
        string Name { get; }
        string DisplayName { get; }
        ICategoryDefinition Category { get; }
        IRarityDefinition Rarity { get; }
        IModifierDefinition Modifier { get; }

        /// <summary>
        /// Whether the item may be bought or rewarded now.
        /// </summary>
        bool Available { get; }

        /// <summary>
        /// Whether random item rewards may give it.
        /// </summary>
        bool Rewardable { get; }

        /// <summary>
        /// The shop price; null when it has none.
        /// </summary>
        ShopCost Cost { get; }
    }
}
