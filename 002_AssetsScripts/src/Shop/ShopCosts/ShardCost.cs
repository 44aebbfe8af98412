/*
 * Prices an item in shards, the bank's alternate currency. Paying, checking affordability and
 * listening for changes all go to the shared Bank, and Add and Compare combine or order two
 * ShardCosts.
 */
using System;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.ShopCosts
{
    public struct ShardCost : ShopCost
    {
        private readonly BigInteger cost;

        private readonly string itemType;
        private readonly string itemID;


        /// <summary>
        /// The parameters run cost, itemId, itemType; callers must pass the ID before the type.
        /// </summary>
        public ShardCost(BigInteger cost, string itemId, string itemType)
        {
            this.cost = cost;
            this.itemID = itemId;
            this.itemType = itemType;
        }


        /// <summary>
        /// Listeners go onto the bank's static alternate-balance event, so every ShardCost signals
        /// a change whenever the shard balance moves, whatever its amount.
        /// </summary>
        public event Action OnChange
        {
            add { Bank.m_alternate_balance_change.StrippedEvent += value; }
            remove { Bank.m_alternate_balance_change.StrippedEvent -= value; }
        }


        /// <summary>
        /// onConsume runs straight after the bank call, with no check of its result, so CanAfford
        /// is expected to have been checked first.
        /// </summary>
        public void Consume(Action onConsume)
        {
            Bank.Instance.consumeAlternate(this.cost, this.itemID, this.itemType);
            onConsume.Invoke();
        }
        public void FailPurchase()
        {
            Utilities.Toast.Popup("You need more gold to purchase this item!");
        }
        public ShopCost Add(ShopCost value)
        {
            // The cast throws InvalidCastException if value is another ShopCost type, and
            // NullReferenceException if it is null. The sum keeps this cost's item ID and type.
            return new ShardCost(((ShardCost)value).cost + this.cost, this.itemID, this.itemType);
        }
        public int Compare(ShopCost other)
        {
            var o = (ShardCost)other;
            if (this.cost > o.cost)
                return 1;

            if (this.cost < o.cost)
                return -1;

            return 0;
        }


        public bool CanAfford
        {
            get { return Bank.Instance.canAffordAlternate(this.cost); }
        }
        public bool ShowCanAfford
        {
            get { return CanAfford; }
        }
        public string Readable
        {
            get { return this.cost.ToReadable(4, 2, string.Empty, false); }
        }
        public string CurrencyName
        {
            get { return "Shards"; }
        }

        /// <summary>
        /// Wraps the current shard balance as a ShopCost so it can be compared with a price through
        /// Compare, for example balance 120 against cost 100 gives 1.
        /// </summary>
        public ShopCost PlayerBalance
        {
            get { return new ShardCost(Bank.Instance.Alternate, "INVALID: Balance Query", null); }
        }
        public ShopCost Zero
        {
            get { return new ShardCost(0, "INVALID: Zero query", null); }
        }
    }
}
