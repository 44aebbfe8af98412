/*
 * Registers premium-currency store products and credits the bank when one is bought. Start maps
 * each configured IAPItemDefinition's IAP to a callback and registers the map with the sibling
 * IAPStoreFront. OnPurchase reads the amount from the product id and adds any promotion bonus for
 * the item's tier. It then credits the premium currency and saves the game. ItemMapEntry is a
 * serializable pair of an IAP item definition and an item definition, exposed read-only.
 */
using Assets.Scripts.Shop.Items.IAPItems;
using NordeVex.InAppPurchase;
using NordeVex.Promotions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DorlezoPurchasing.PurchaseHandlers
{
    [System.Serializable]
    public class ItemMapEntry
    {
        [SerializeField]
        private IAPItemDefinition purchase;

        [SerializeField]
        private Items.ItemDefinition item;

        public IAPItemDefinition Purchase { get { return purchase; } }
        public Items.ItemDefinition Item { get { return item; } }
    }

    [RequireComponent(typeof(IAPStoreFront))]
    public class PremiumPurchaseHandler : MonoBehaviour
    {
        [SerializeField]
        private IAPItemCategory category;

        [SerializeField]
        private IAPItemDefinition[] items;

        private void Start()
        {
            var temp = new Dictionary<IAPDefinition, System.Action>();
            foreach (var iap in items)
            {
                var item = iap;
                temp.Add(iap.IAP, () => OnPurchase(item));
            }

            GetComponent<IAPStoreFront>().Register(category, temp);
        }

        private void OnPurchase(IAPItemDefinition item)
        {
            // The amount is the second '_'-separated part of the product id, so "gems_500_pack"
            // gives "500". An id with no '_' throws IndexOutOfRangeException here, before the
            // parse check.
            var strAmount = item.IAP.ProductId.Split('_')[1];

            int value;
            if (!int.TryParse(strAmount, out value))
            {
                throw new InvalidOperationException(string.Format("Could not parse value '{0}' from productID '{1}'", strAmount, item.IAP.ProductId));
            }

            Promotions.RecordPurchase();

            Promotion promo = Promotions.GetPromotion(item.Tier);
            if (promo != null)
            {
                // The bonus is promo.value percent of the base amount, rounded with Math.Round's
                // default round-half-to-even. For example, 500 with a value of 20 gives a bonus of
                // 100 and a total of 600.
                var bonusRaw = (int)Math.Round(value * (promo.value / 100d));
                Promotions.ConsumePromotion(promo);

                value += bonusRaw;
                GameManager.Log("(PROMO) Promo Value of '{0}' added to purchase.", bonusRaw);
            }

            // Promotion bonus included, the whole amount is credited in one call, and the game is
            // saved right after.
            Dorlezo.Managers.Bank.Instance.addPremium(value, item.IAP.ProductId, "iap");
            GameManager.Instance.Save();
        }
    }
}
