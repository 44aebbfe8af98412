using System.Collections.Generic;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// A component on a shop that adds items of its own after the shop's listed ones.
    /// </summary>
    public interface ShopInventory
    {
        List<ShopItemDefinition> GetItems();
    }
}
