/*
 * Gold-currency cost stored as a BigInteger and checked against the bank's gold balance. The
 * OnChange handlers are kept on the bank's gold-change event rather than in the struct, so copies
 * of the struct share them. Consume deducts gold before invoking the callback. Add and Compare
 * cast the other cost to GoldCost, which throws InvalidCastException for any other cost type; for
 * example, GoldCost(10).Add(GoldCost(5)) holds 15.
 */
using Dorlezo.GameMath;
using Dorlezo.Util;

namespace Assets.Scripts.Shop.ShopCosts
{
    public struct GoldCost : ShopCost
    {
        public event System.Action OnChange
        {
            add { Dorlezo.Managers.Bank.m_gold_balance_change.StrippedEvent += value; }
            remove { Dorlezo.Managers.Bank.m_gold_balance_change.StrippedEvent -= value; }
        }

        public GoldCost(BigInteger cost)
        {
            this.cost = cost;
        }

        readonly BigInteger cost;

        public void Consume(System.Action onConsume)
        {
            Dorlezo.Managers.Bank.Instance.consumeGold(cost);
            onConsume();
        }

        public void FailPurchase()
        {
            Utilities.Toast.Popup("You need more gold to purchase this item!");
        }

        public bool ShowCanAfford
        {
            get
            {
                return CanAfford;
            }
        }

        public bool CanAfford
        {
            get
            {
                return Dorlezo.Managers.Bank.Instance.canAffordGold(cost);
            }
        }

        public string Readable
        {
            // Formats with four significant figures using the readable formatter.
            get { return cost.ToReadable(4); }
        }

        public string CurrencyName
        {
            get { return "Gold"; }
        }
		
		public ShopCost PlayerBalance
		{
            get
            {
                return new GoldCost(Dorlezo.Managers.Bank.Instance.Gold);
            }
		}

        public ShopCost Zero
        {
            get
            {
                return new GoldCost(0);
            }
        }

        public ShopCost Add(ShopCost value)
        {
            return new GoldCost(((GoldCost)value).cost + cost);
        }

        public int Compare(ShopCost shopCost)
        {
            var other = (GoldCost)shopCost;
            if (cost > other.cost) return 1;
            if (cost < other.cost) return -1;
            return 0;
        }
    }
}
