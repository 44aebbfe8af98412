/*
 * Turns a premium amount stored on the asset into a PremiumCost for a given item, and can
 * overwrite that amount from text.
 */
using UnityEngine;

namespace Assets.Scripts.Shop.ShopCosts
{
    public class PremiumCostSerializable : ShopCostSerializable
    {
        // Serialized privates
        [SerializeField]
        private int premium;


        public override Dorlezo.Util.ShopCost GetCost(string itemType, string itemID)
        {
            return new PremiumCost(this.premium, itemType, itemID);
        }

        public override void SetSerializedData(string data)
        {
            // int.Parse throws a FormatException on text that is not a whole number, and the
            // stored amount is then left as it was.
            this.premium = int.Parse(data);
        }
    }
}
