/*
 * Marker asset type for gold rewards and their settings. The amount is stored in a UnityBigInteger
 * wrapper and unwrapped to its Value when a new GoldReward is built.
 */
using System;
using Assets.Scripts.Items;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Items;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using UnityEngine;

namespace Assets.Scripts.Rewards.Types {
    /// <summary>
    /// CreateAssetMenu adds an entry for this type under Data/Reward Types in the editor's create
    /// menu.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Reward Types/Gold")]
    public class GoldRewardType : RewardTypeDefinition {}

    [Serializable]
    public class GoldRewardData : RewardTypeData {
        #region Inspector

        [SerializeField]
        private UnityBigInteger value;

        [SerializeField]
        private RarityDefinition rarity;

        #endregion

        public override Reward CreateReward(RewardData data) {
            return new GoldReward(data, value.Value, rarity);
        }
    }
}
