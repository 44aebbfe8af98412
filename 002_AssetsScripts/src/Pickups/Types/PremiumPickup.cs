/*
 * Gem reward of a fixed premium amount, dropped through PremiumDropper and shown with the premium
 * cost's theme and sprite.
 */
using Assets.Scripts.Effects;
using Assets.Scripts.Shop;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.UI.ColorTools;
using NordeVex.Encryption;
using Dorlezo.Managers.Generation;
using UnityEngine;

namespace Assets.Scripts.Pickups.Types
{
    [CreateAssetMenu(menuName = "Data/Rewards/Premium Reward")]
    public class PremiumPickup : PickupDefinition
    {
        [SerializeField]
        private int premium;

        public override void Apply(Vector3 position)
        {
            // Ad rewards drop without a position, and others drop where the chest opened.
            if(RequiresAd)
                PremiumDropper.Instance.DropMulti(premium, false, "ad", "enemy premium pickup");
            else
                PremiumDropper.Instance.DropMulti(premium, position, false, "no ad", "enemy premium pickup");
        }
        /// <summary>
        /// A premium of 5 reads as "5 Gems".
        /// </summary>
        public override string DisplayName { get { return premium + " Gems"; } }
        /// <summary>
        /// Shown for two seconds with the timer hidden, the same as the gold reward.
        /// </summary>
        public override float Duration { get { return 2.0f; } }
        public override bool HideTimer { get { return true; } }

        private Sprite _icon;

        public override ColorThemeDefinition Theme
        {
            get { return ShopCostMetaData.GetData(new PremiumCost()).Theme; }
        }

        public override Sprite Icon
        {
            get { return ShopCostMetaData.GetData(new PremiumCost()).Sprite; }
        }
    }
}
