using System.Collections.Generic;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// A component on the shop that adds items of its own to the listed definitions.
    /// </summary>
    public interface ShopInventory
    {
        List<ShopItemDefinition> GetItems();
    }
}
