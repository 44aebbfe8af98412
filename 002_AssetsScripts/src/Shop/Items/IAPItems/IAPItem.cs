/*
 * Shop row for a real-money product, priced by a CashCost built from the definition's IAP. It
 * reads the promotion for its tier from Promotions, and reads it again whenever promotions load,
 * update or expire. It switches between a normal layout and a sale layout that shows bonus gems
 * and a countdown. The row is visible only when the product exists and either the tier is nonzero
 * or a promotion is active. Purchase logs and clears the cached promotion.
 */
using Assets.Scripts.Shop.ShopCosts;
using NordeVex.Promotions;
using Dorlezo.Util;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Shop.Items.IAPItems
{
    public class IAPItem : ShopItem<IAPItemDefinition>
    {
        public Text SaleTimer, SaleExtra, SaleSum, SaleOld;

        public Transform[] m_sale_objects;
        public Transform[] m_non_sale_objects;

        CashCost cashCost;
        /// <summary>
        /// -1 means not parsed yet. The sale layout fills it once from the product id.
        /// </summary>
        int gems = -1;
        Promotion promotion;

        bool HasPromotion { get { return promotion != null; } }

        protected override void Init()
        {
            base.Init();
            cashCost = new CashCost(Definition.IAP);

            cashCost.OnChange += UpdateDisplay;
            Promotions.Instance.PromoExpired += p => PromosLoaded();
            Promotions.Instance.PromosUpdated += PromosLoaded;

            // Reads the promotion now if promotions have already loaded, and otherwise waits for
            // PromosLoaded, so the promotion is read in either case.
            if (Promotions.PromotionsLoaded)
            {
                PromosLoaded();
            }
            else
            {
                Promotions.Instance.PromosLoaded += PromosLoaded;
            }

            gems = -1;

            buyButton.onClick.AddListener(delegate
            {
                Debug.Log("Button click");
            });
        }

        void PromosLoaded()
        {
            promotion = Promotions.GetPromotion(Definition.Tier);
            UpdateDisplay();
        }

        public override string Name {
            get
            {
                return cashCost.HasProduct ? cashCost.Product.metadata.localizedTitle : string.Empty;
            }
        }

        public override string Description {
            get
            {
                return cashCost.HasProduct ? cashCost.Product.metadata.localizedDescription : string.Empty;
            }
        }

        public override ShopCost Cost {
            get { return cashCost; }
        }

        public override ShopCost Balance {
            get { return null; }
        }

        public override bool IsVisible
        {
            // Tier 0 is shown only during a promotion. Any other tier is shown whenever the
            // product exists.
            get { return cashCost.HasProduct && (Definition.Tier != 0 || HasPromotion); }
        }

        public override bool ReadyToBuy {
            get { return true; }
        }

        public override string BuyText {
            get { return "Buy"; }
        }

        public override void SetVisible(bool visible)
        {
            base.SetVisible(visible);
            // The countdown starts only when the row is made visible with a promotion. It ends
            // when the object is deactivated or the promotion is cleared.
            if (visible && cashCost != null && HasPromotion)
            {
                StartCoroutine(TimerDisplay());
            }
        }

        protected override void UpdateDisplay()
        {
            if (HasPromotion)
            {
                UpdatePromoDisplay();
            }
            else
            {
                SetActive(IsVisible);
                foreach (var m_sale_object in m_sale_objects)
                {
                    m_sale_object.gameObject.SetActive(false);
                }
                foreach (var m_non_sale_object in m_non_sale_objects)
                {
                    m_non_sale_object.gameObject.SetActive(true);
                }
                buyButton.interactable = IsVisible;

                SetVisibilityState(true, true);
                nameText.text = Name;
                costText.text = cashCost.Readable;
                description.text = Description;
            }

            // Balance is always null for this item, so previousBalance is null after every
            // refresh.
            previousBalance = Balance;
        }

        void UpdatePromoDisplay()
        {
            if (!enabled)
            {
                return;
            }

            buyButton.interactable = true;
            SetVisibilityState(true, true);

            foreach (var sale_object in m_sale_objects)
            {
                sale_object.gameObject.SetActive(true);
            }
            foreach (var non_sale_object in m_non_sale_objects)
            {
                non_sale_object.gameObject.SetActive(false);
            }

            nameText.text = Name;

            if (gems == -1 && cashCost.HasProduct)
            {
                // Takes the segment after the first underscore as the gem count, so an id such as
                // gems_500_pack gives 500. Parsing throws if there is no underscore or the segment
                // isn't an integer.
                gems = int.Parse(cashCost.Product.definition.id.Split(new char[] { '_' })[1]);
            }

            SaleExtra.text = string.Format("{0}% Extra!", promotion.value);
            SaleOld.text = gems.ToString();
            // For example, 500 gems with promotion value 20 gives 500 + 100 = 600 Gems. A
            // fractional result is truncated by the int cast.
            SaleSum.text = ((int)(gems + gems * (promotion.value / 100f))).ToString() + " Gems";

            costText.text = cashCost.Readable;

            // Sets the GameObject active directly, where the normal layout calls SetActive
            // instead.
            gameObject.SetActive(IsVisible);
        }

        IEnumerator TimerDisplay()
        {
            while (gameObject.activeInHierarchy && HasPromotion)
            {
                TimeSpan ts = promotion.Remaining;
                SaleTimer.text = string.Format(
                    "{0:D2}:{1:D2}:{2:D2}",
                    ts.Hours,
                    ts.Minutes,
                    ts.Seconds
                );
                yield return new WaitForSeconds(1f);
            }
        }

        public override void Purchase()
        {
            Debug.Log("Purchase");
            // Clearing promotion makes HasPromotion false, which ends TimerDisplay and sends the
            // next UpdateDisplay down the normal layout.
            promotion = null;
        }

        public override string Detail { get { return string.Empty; } }
    }
}
