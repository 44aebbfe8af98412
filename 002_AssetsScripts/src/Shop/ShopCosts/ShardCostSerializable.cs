/*
 * Holds a shard amount on a Unity asset and turns it into a ShardCost for an item. The amount can
 * be replaced from serialized text.
 */
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.ShopCosts
{
    public class ShardCostSerializable : ShopCostSerializable
    {
        // Serialized privates
        [SerializeField]
        private UnityBigInteger shards;


        public override ShopCost GetCost(string itemType, string itemID)
        {
            return new ShardCost(this.shards.Value, itemID, itemType);
        }

        public override void SetSerializedData(string data)
        {
            // The text is handed to UnityBigInteger as is, so it decides how bad input is handled.
            this.shards = new UnityBigInteger(data);
        }
    }
}
