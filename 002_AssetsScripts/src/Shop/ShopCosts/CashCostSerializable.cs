/*
 * Serialized form of a cash cost: each GetCost call creates a new CashCost for the configured IAP,
 * ignoring the item type and id. Setting data from a string is not supported.
 */
using System;
using Assets.Scripts.DorlezoPurchasing;
using static NordeVex.Promotions.Promotions;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.ShopCosts
{
    public class CashCostSerializable : ShopCostSerializable
    {
        [SerializeField]
        IAPDefinition definition;

        public override ShopCost GetCost(string itemType, string itemID)
        {
            return new CashCost(definition);
        }

        public override void SetSerializedData(string data)
        {
            throw new NotSupportedException();
        }
    }
}
