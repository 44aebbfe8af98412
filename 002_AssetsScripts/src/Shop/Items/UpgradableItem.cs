/*
 * Base for shop items bought in repeated levels, with a press-and-hold quick buy. A second tap on
 * Purchase within 0.75 seconds, while the item is affordable, opens the quick buy popup.
 * StartQuickBuy and EndQuickBuy then drive Update, which buys batches of levels on the schedule in
 * buys. Each batch is trimmed to the most levels the player can afford by summing LevelCost one
 * level at a time. The batch is applied through PurchaseToLevel and paid for by consuming the
 * summed cost. Subclasses supply pricing, level application and unlocked state; buys must hold at
 * least one entry.
 */
using System;
using Dorlezo.GameMath;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Shop.Items
{
    public abstract class UpgradableItem<TData> : ShopItem<TData> where TData : ShopItemDefinition
    {
        const float PURCHASE_POPUP_INTERVAL = 0.75f;

        [SerializeField]
        protected Text level;
        [SerializeField]
        protected GameObject levelDisplay;
        [SerializeField]
        protected Text difference;
        [SerializeField]
        Color firstBuyColor;
        [Header("Quick Buy")]
        [SerializeField]
        GameObject quickBuyPopup;
        [SerializeField]
        QuickBuy[] buys;

        /// <summary>
        /// Quick buy state: currentBuy indexes buys, quickBuyTimer counts down to the next batch,
        /// and quickBuyTime is the time held so far.
        /// </summary>
        bool quickBuying;
        int currentBuy;
        float quickBuyTimer;
        float quickBuyTime;

        /// <summary>
        /// Real time of the previous Purchase tap, used to detect a quick double tap.
        /// </summary>
        float m_lastBuy;

        /// <summary>
        /// Giving the Delta between levels, returns the cost increase
        /// </summary>
        protected abstract ShopCost LevelCost(int levelDelta);

        /// <summary>
        /// Increases the level of the upgrade by <paramref name="levelDelta"/>
        /// This is a discrete function from the cost. No payment consumption should happen here.
        /// </summary>
        /// <returns>The level change actually applied</returns>
        protected abstract int PurchaseToLevel(int levelDelta);

        protected abstract bool Unlocked { get; }

        public void StartQuickBuy()
        {
            quickBuying = true;
            currentBuy = 0;
            quickBuyTime = 0;
            // The first batch waits for the first tier's startTime.
            quickBuyTimer = buys[0].startTime;
        }

        public void EndQuickBuy()
        {
            // A release before the first tier's period counts as a single tap and buys one level.
            if (quickBuyTime < buys[0].period)
                PurchaseLevels(1);

            CancelQuickBuy();
        }

        public void CancelQuickBuy()
        {
            quickBuying = false;
        }

        protected string Difference { set { difference.text = value; } }

        void Update()
        {
            if (quickBuying)
            {
                // Stops quick buying as soon as the buy button becomes non-interactive.
                if (!buyButton.interactable)
                {
                    quickBuying = false;
                    return;
                }

                quickBuyTimer -= Time.deltaTime;
                quickBuyTime += Time.deltaTime;

                // Moves to the next tier once the hold time passes its startTime; with tiers
                // {start 0.5, period 0.2, buys 1} and {start 2, period 0.1, buys 5}, one level is
                // bought at 0.5 s and every 0.2 s after, then five levels every 0.1 s from 2 s on.
                if (currentBuy + 1 < buys.Length && quickBuyTime > buys[currentBuy + 1].startTime)
                    currentBuy++;

                if (quickBuyTimer < 0)
                {
                    quickBuyTimer = buys[currentBuy].period;
                    PurchaseLevels(buys[currentBuy].purchases);
                }
            }
        }

        public override void SetVisibilityState(bool canAfford, bool isAvailable)
        {
            base.SetVisibilityState(canAfford, isAvailable);
            // An empty level text means level zero, so an affordable, available item that was
            // never bought is tinted with firstBuyColor.
            if (canAfford && isAvailable && string.IsNullOrEmpty(level.text))
            {
                foreach (var colour in coloured)
                {
                    colour.SetColor(firstBuyColor);
                }
            }

            if (!canAfford)
                quickBuyPopup.SetActive(false);
        }

        public sealed override void Purchase()
        {
            // This method does not buy anything; levels are bought only through the quick buy
            // calls.
            if (Time.realtimeSinceStartup - m_lastBuy <
                PURCHASE_POPUP_INTERVAL && Cost.CanAfford)
            {
                quickBuyPopup.SetActive(true);
                quickBuyPopup.GetComponent<Utilities.Triggers.Timer>().Trigger();
            }

            m_lastBuy = Time.realtimeSinceStartup;
        }

        void OnDisable()
        {
            quickBuyPopup.SetActive(false);
        }

        void PurchaseLevels(int count)
        {
            // Hidden items ignore batch purchases.
            if (!IsVisible) return;

            // Find max levels we can actually afford and get cost

            ShopCost cost;
            CostToHighestLevel(ref count, out cost);

            // Nothing affordable: the cost shows its own failure, for example a toast for gold.
            if (count == 0)
            {
                cost.FailPurchase();
                return;
            }

            //Check if count was modified
            int actualLevelChange = PurchaseToLevel(count);
            // If fewer levels were applied than asked for, quick buying stops and the charge is
            // recomputed for the levels actually applied.
            if (actualLevelChange != count)
            {
                CancelQuickBuy();
                CostToHighestLevel(ref actualLevelChange, out cost);
            }

            // AutoConsume is false, so payment happens here after the levels are applied.
            cost.Consume(() => { });

            OnBuy();
            UpdateDisplay();
        }

        void CostToHighestLevel(ref int levelDelta, out ShopCost cost)
        {
            // Builds a running total from Cost.Zero and stops at the first level whose addition is
            // not affordable; with per-level prices of 10, 12 and 15 and a balance of 30, it
            // returns 2 levels costing 22.
            ShopCost actualCost = Cost.Zero;
            int actualLevel = 0;
            for (int delta = 0; delta < levelDelta; delta++)
            {
                ShopCost currentCost = LevelCost(delta + 1);

                var nextCost = actualCost.Add(currentCost);
                if (!(nextCost.CanAfford))
                    break;
                actualCost = nextCost;
                actualLevel++;
            }

            levelDelta = actualLevel;
            cost = actualCost;
        }

        public override bool AutoConsume
        {
            get { return false; }
        }

        public override bool New
        {
            // Highlights an item that is affordable, visible and not yet unlocked.
            get { return Cost.CanAfford && IsVisible && !Unlocked; }
        }

        protected int DisplayLevel
        {
            set
            {
                // Zero or less hides the level display and empties the text that
                // SetVisibilityState checks for a first buy.
                levelDisplay.SetActive(value > 0);
                level.text = value > 0 ? value.ToString() : string.Empty;
            }
        }
    }

    /// <summary>
    /// One quick buy tier: startTime is the hold time at which it takes over (for the first tier,
    /// the delay before the first batch), period is the seconds between batches, and purchases is
    /// the number of levels per batch.
    /// </summary>
    [Serializable]
    public class QuickBuy
    {
        public float startTime;
        public float period;
        public int purchases;
    }
}
