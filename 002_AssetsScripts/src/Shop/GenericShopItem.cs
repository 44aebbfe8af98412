/*
 * Shop entry that hands its display text, cost and purchase to a GenericShopItemDefinition asset.
 * Init initialises the definition and subscribes UpdateDisplay to its OnChange, so a definition
 * that raises Change refreshes this entry. Purchase calls the definition's OnPurchase directly,
 * and ReadyToBuy is always true.
 */
using Assets.Scripts.Shop.Items;

namespace Assets.Scripts.Shop
{
    public class GenericShopItem : ShopItem<GenericShopItemDefinition>
    {
        protected override void Init()
        {
            base.Init();
            Definition.Init();
            Definition.OnChange += UpdateDisplay;
        }

        public override void Purchase()
        {
            Definition.OnPurchase();
        }

        public override bool ReadyToBuy
        {
            get { return true; }
        }

        public override string BuyText
        {
            get { return Definition.BuyText; }
        }

        public override string Description
        {
            get { return Definition.Description; }
        }

        public override string Detail
        {
            get { return Definition.Detail; }
        }


        public override Dorlezo.Util.ShopCost Cost
        {
            get { return Definition.Cost; }
        }

        public override Dorlezo.Util.ShopCost Balance
        {
            // The balance comes from the cost object, so it is in whatever currency the
            // definition's cost type selects.
            get { return Definition.Cost.PlayerBalance; }
        }
    }
}
