using Assets.Scripts.Utilities;
using Dorlezo.Util;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// Annotations for ShopCost. This allows cost data to be serialized, and then
    /// accessed by name.
    /// </summary>
    public abstract class ShopCostSerializable : SerializableObject
    {
        /// <summary>
        /// Builds a cost for a given item; the item type and ID are passed through for purchase
        /// tracking.
        /// </summary>
        public abstract ShopCost GetCost(string itemType, string itemID);

        public abstract void SetSerializedData(string data);
    }

    [System.Serializable]
    public class ShopCostAsset : Utilities.Properties.AbstractAssetField<ShopCostSerializable>
    {
    }
}
