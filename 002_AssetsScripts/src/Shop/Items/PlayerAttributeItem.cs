/*
 * Shop entry that upgrades the player's tap damage attribute for gold, built on UpgradableItem.
 * Every value comes from PlayerManager.TapDamageAttribute: the level, the per-level gain, the cost
 * of several levels, and the unlocked state. The item's definition supplies nothing beyond what
 * the base class reads.
 */
using Assets.Scripts.Shop.ShopCosts;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.Items
{
    public class PlayerAttributeItem : UpgradableItem<ShopItemDefinition>
    {
        PlayerManager playerManager;

        protected override void Init()
        {
            // PlayerManager is fetched before base.Init because the overrides below read it.
            playerManager = Dorlezo.Management.ManagerPack.GetManager<PlayerManager>();
            base.Init();
        }

        protected override void UpdateDisplay()
        {
            if (!enabled) return;
            base.UpdateDisplay();

            var attr = playerManager.TapDamageAttribute;
            DisplayLevel = attr.Level;
            // Shows the gain of the next level, for example "+" followed by the
            // four-significant-figure readable form of LevelValueDifference.
            difference.text = "+" + attr.LevelValueDifference.ToReadable(4);
        }

        protected override ShopCost LevelCost(int delta)
        {
            // The attribute prices the whole delta itself, and UpgradableItem asks for deltas 1,
            // 2, … in turn.
            BigInteger cost = playerManager.TapDamageAttribute.getLevelDiffCost(delta);
            return new GoldCost(cost);
        }

        public override ShopCost Balance
        {
            get { return new GoldCost(Bank.Instance.Gold); }
        }

        protected override int PurchaseToLevel(int delta)
        {
            playerManager.increaseTapLevel(delta);
            // The attribute applies every requested level, so the full delta is reported as
            // applied.
            return delta;
        }

        protected override bool Unlocked
        {
            get { return playerManager.TapDamageAttribute.IsUnlocked; }
        }

        public override string Name
        {
            get { return "Tap Damage"; }
        }

        public override string Description
        {
            get { return playerManager.TapDamageAttribute.Description; }
        }

        public override string Detail
        {
            get
            {
                return string.Format("Tapping the screen will deal {0} Damage Per Tap",
                    playerManager.TapDamageAttribute.CurrentLevelValue.ToReadable(4));
            }
        }

        public override string BuyText
        {
            get { return "Upgrade"; }
        }

        public override ShopCost Cost
        {
            get { return new GoldCost(playerManager.TapDamageAttribute.Cost); }
        }

    }
}
