/*
 * Marker asset type for item rewards and their settings, which name a single item definition. The
 * reward wraps that item, and the icon and its rotation come from the item itself.
 * RewardDefinition's default sprites are used only when the item's sprite is null.
 */
using System;
using Assets.Scripts.Items;
using Dorlezo.Items;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using UnityEngine;

namespace Assets.Scripts.Rewards.Types {
    [CreateAssetMenu(menuName = "Data/Reward Types/Item")]
    public class PurchaseItemRewardType : RewardTypeDefinition {}

    [Serializable]
    public class PurchaseItemRewardData : RewardTypeData {
        #region Inspector

        [SerializeField]
        private ItemDefinition value;

        #endregion

        public override Reward CreateReward(RewardData data) {
            return new PurchaseItemReward(data, value);
        }

        public override Sprite GetSprite(Reward reward) {
            return value.Sprite;
        }

        public override float GetRotation(Reward reward) {
            return value.SpriteRotation;
        }
    }
}
