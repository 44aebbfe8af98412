/*
 * Real-money cost backed by an IAP definition and the in-app store. Its product is fetched lazily
 * and cached, its price text comes from the store's localized metadata, and Consume starts a store
 * purchase. The cost always reports as affordable. It has no balance, and summing or a failed
 * purchase throw NotSupportedException, so it cannot be used where costs are added up from Zero.
 */
using System;
using Assets.Scripts.DorlezoPurchasing;
using NordeVex.InAppPurchase;
using static NordeVex.Promotions.Promotions;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Shop.ShopCosts
{
    public class CashCost : ShopCost
    {
        public event Action OnChange = () => { };

        public CashCost(IAPDefinition definition)
        {
            IAP = definition;
            // Fires OnChange once the store's products load, so displays can refresh the price
            // text.
            IAPStoreFront.OnProductsLoaded += (a) => { OnChange(); };
        }

        public IAPDefinition IAP { get; private set; }

        Product productCache;
        public Product Product
        {
            get
            {
                // There is no product until the store instance exists.
                if (IAPStoreFront.Instance == null)
                    return null;

                // A null result is not cached, so the lookup is retried on the next access.
                if (productCache == null)
                {
                    productCache = IAPStoreFront.Instance.GetProduct(IAP.ProductId);
                }
                return productCache;
            }
        }

        public bool ShowCanAfford
        {
            get { return true; }
        }

        public void Consume(Action onPurchase)
        {
            Debug.Log("Consuming IAP");
            // Payment is handled by the store; onPurchase is passed along to it.
            IAPStoreFront.Instance.Purchase(IAP.ProductId, onPurchase);
        }

        public string Readable
        {
            get { return HasProduct ? Product.metadata.localizedPriceString : string.Empty; }
        }

        public bool HasProduct
        {
            get { return Product != null; }
        }

        public string CurrencyName
        {
            get { return string.Empty; }
        }

        public bool CanAfford
        {
            get { return true; }
        }

        public ShopCost PlayerBalance
        {
            get { return null; }
        }

        public ShopCost Zero
        {
            get { throw new NotSupportedException(); }
        }

        public ShopCost Add(ShopCost value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Any two cash costs compare as equal; comparing with another cost type throws.
        /// </summary>
        public int Compare(ShopCost cost)
        {
            var cCost = cost as CashCost;
            if (cCost == null) throw new NotSupportedException();

            return 0;
        }

        public void FailPurchase()
        {
            throw new NotSupportedException();
        }
    }
}
