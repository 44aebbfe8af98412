/*
 * Gold reward whose amount is the max level's gold value scaled by multiplier. The amount is
 * recomputed on every read, so it follows level progress. The gold drops through GoldDropper and
 * is shown with gold's shop theme and sprite.
 */
using Assets.Scripts.Effects;
using Assets.Scripts.Shop;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.UI.ColorTools;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;

namespace Assets.Scripts.Pickups.Types
{
    [CreateAssetMenu(menuName = "Data/Rewards/Enemy Gold Reward")]
    public class EnemyGoldPickup : PickupDefinition
    {
        [SerializeField]
        private float multiplier;

        public override void Apply(Vector3 position)
        {
            // Ad rewards drop without the chest position, and others drop at the position where
            // the chest opened.
            if (RequiresAd)
                GoldDropper.Instance.DropMulti(getRewardGold(), false, "ad", "enemy gold pickup");
            else
                GoldDropper.Instance.DropMulti(getRewardGold(), position, false, "no ad", "enemy gold pickup");
        }

        private BigInteger getRewardGold() { return BigInteger.MultiplyFloating(ManagerPack.GetManager<LevelManager>().MaxLevel.GoldValue, multiplier); }

        /// <summary>
        /// Each read recomputes the amount, so the label matches what Apply would drop at that
        /// moment.
        /// </summary>
        public override string DisplayName { get { return getRewardGold().ToReadable() + " Gold"; } }
        public override float Duration { get { return 2.0f; } }
        public override bool HideTimer { get { return true; } }

        public override ColorThemeDefinition Theme
        {
            get { return ShopCostMetaData.GetData(new GoldCost()).Theme; }
        }

        public override Sprite Icon
        {
            get { return ShopCostMetaData.GetData(new GoldCost()).Sprite; }
        }
    }
}
