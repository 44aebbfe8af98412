/*
 * Marker asset type for the alternate reward plus its settings, an integer value and a rarity.
 * These are handed unchanged to a new AlternateReward on each CreateReward call.
 */
using System;
using Assets.Scripts.Items;
using Dorlezo.Items;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using UnityEngine;

namespace Assets.Scripts.Rewards.Types {
    [CreateAssetMenu(menuName = "Data/Reward Types/Alternate")]
    public class AlternateRewardType : RewardTypeDefinition {}

    [Serializable]
    public class AlternateRewardData : RewardTypeData {
        #region Inspector

        [SerializeField]
        private int value;

        [SerializeField]
        private RarityDefinition rarity;

        #endregion

        public override Reward CreateReward(RewardData data) {
            return new AlternateReward(data, value, rarity);
        }
    }
}
