/*
 * Base asset for simple shop items. Inspector fields choose the currency, the price and the
 * display text, and virtual members let subclasses replace the text, the initialisation and the
 * purchase behaviour. Subclasses call Change to raise OnChange, so subscribed shop views refresh.
 */
using System;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.Items
{
    public class GenericShopItemDefinition : ShopItemDefinition
    {
        [SerializeField][Header("Cost")] GenericCost cost;
        [SerializeField] int premiumCost;
        [SerializeField] UnityBigInteger goldCost;

        [SerializeField][Header("Display")] string buyText = "Buy";
        [SerializeField] string detail = string.Empty;
        [SerializeField] string description = string.Empty;

        public event Action OnChange;

        public ShopCost Cost
        {
            get
            {
                // A new cost object is built on every read. Any GenericCost value other than
                // Premium or Gold throws.
                switch (cost)
                {
                    case GenericCost.Premium:
                        return new PremiumCost(premiumCost, "Generic Item", name);
                    case GenericCost.Gold:
                        return new GoldCost(goldCost);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public virtual void Init()
        {
            //NOOP
        }

        public virtual string Description
        {
            get { return description; }
        }

        public virtual string Detail
        {
            get { return detail; }
        }

        public virtual string BuyText
        {
            get { return buyText; }
        }

        #region api

        public virtual void OnPurchase() { }

        #endregion

        protected void Change()
        {
            // Checks for subscribers first, because invoking a null event throws.
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }
}
