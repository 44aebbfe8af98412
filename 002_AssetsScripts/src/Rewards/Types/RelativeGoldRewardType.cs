/*
 * Marker asset type for relative gold rewards and their settings. Unlike the fixed gold type, the
 * amount is a float, passed with the rarity to a new RelativeGoldReward each time CreateReward is
 * called.
 */
using System;
using Assets.Scripts.Items;
using Dorlezo.Items;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using UnityEngine;

namespace Assets.Scripts.Rewards.Types {
    [CreateAssetMenu(menuName = "Data/Reward Types/Relative Gold")]
    public class RelativeGoldRewardType : RewardTypeDefinition {}

    [Serializable]
    public class RelativeGoldRewardData : RewardTypeData {
        #region Inspector

        [SerializeField]
        private float value;

        [SerializeField]
        private RarityDefinition rarity;

        #endregion

        public override Reward CreateReward(RewardData data) {
            return new RelativeGoldReward(data, value, rarity);
        }
    }
}
