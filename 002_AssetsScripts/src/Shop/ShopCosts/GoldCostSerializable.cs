/*
 * Serialized form of a gold cost: the amount is kept as a UnityBigInteger, SetSerializedData
 * parses it from a string, and each GetCost returns a new GoldCost.
 */
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.ShopCosts
{
    /// <summary>
    /// Serializable for GoldCost
    /// </summary>
    public class GoldCostSerializable : ShopCostSerializable
    {
        [SerializeField]
        UnityBigInteger gold;

        public override ShopCost GetCost(string itemType, string itemID)
        {
            return new GoldCost(gold.Value);
        }

        public override void SetSerializedData(string data)
        {
            gold = new UnityBigInteger(data);
        }
    }
}
