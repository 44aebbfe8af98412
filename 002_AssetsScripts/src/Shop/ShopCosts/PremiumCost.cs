/*
 * Premium-currency cost, shown as "Gems", stored as an int together with the item type and id that
 * are passed to the bank when gems are consumed. It is always shown as affordable, but CanAfford
 * asks the bank. A failed purchase opens the premium shop popup. Costs built by PlayerBalance,
 * Zero and Add carry fixed labels instead of item identifiers, and Add and Compare throw
 * InvalidCastException for non-premium costs.
 */
using Dorlezo.Util;

namespace Assets.Scripts.Shop.ShopCosts
{
    public struct PremiumCost : ShopCost
    {
        public event System.Action OnChange
        {
            // Handlers live on the bank's premium-change event, so struct copies share them.
            add { Dorlezo.Managers.Bank.m_premium_balance_change.StrippedEvent += value; }
            remove { Dorlezo.Managers.Bank.m_premium_balance_change.StrippedEvent -= value; }
        }

        public PremiumCost(int cost, string itemType, string itemId)
        {
            this.cost = cost;
            this.itemType = itemType;
            itemID = itemId;
        }

        readonly int cost;
        readonly string itemType;
        readonly string itemID;

        public void Consume(System.Action onConsume)
        {
            // The bank receives the item type and id along with the amount.
            Dorlezo.Managers.Bank.Instance.consumePremium(cost, itemType, itemID);
            onConsume();
        }

        public bool CanAfford
        {
            get { return Dorlezo.Managers.Bank.Instance.canAffordPremium(cost); }
        }

        public bool ShowCanAfford
        {
            get
            {
                return true;
            }
        }

        public string Readable
        {
            get { return cost.ToString(); }
        }

        public string CurrencyName
        {
            get { return "Gems"; }
        }

        public ShopCost PlayerBalance
        {
            get { return new PremiumCost((int)Dorlezo.Managers.Bank.Instance.Premium, "INVALID: Balance Query", null); }
        }

        public ShopCost Zero
        {
            get { return new PremiumCost(0, "INVALID: Zero Query", null); }
        }

        public ShopCost Add(ShopCost value)
        {
            // The sum keeps only the amount; the item type and id of both operands are dropped.
            return new PremiumCost(((PremiumCost)value).cost + cost, "INVALID: Math", null);
        }

        public int Compare(ShopCost shopCost)
        {
            var other = (PremiumCost)shopCost;
            if (cost > other.cost) return 1;
            if (cost < other.cost) return -1;
            return 0;
        }

        public void FailPurchase()
        {
            Assets.Scripts.UI.Store.PopupShop.Popup();
        }
    }
}
