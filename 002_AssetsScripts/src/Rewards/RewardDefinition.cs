/*
 * A reward definition pairs a reward-type asset with a bundle of per-type settings, and the type's
 * runtime class picks which of the six settings slots is used. GetTypeData makes that pick, and
 * creating rewards, availability, sprites and rotation all go through it. Sprites come from the
 * settings first and fall back to the type asset's defaults when the settings return null.
 */
using System;
using JetBrains.Annotations;
using Dorlezo.Rewards;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;
using Assets.Scripts.Items;
using Assets.Scripts.Rewards.Types;
using Dorlezo.Util.LitJson;

namespace Assets.Scripts.Rewards {
    [Serializable]
    public class RewardDefinition : IRewardDefinition {
        #region Inspector

        [SerializeField]
        private RewardTypeDefinition type;

        [SerializeField]
        private RewardDefinitionData definitionData;


        #endregion


        /// <summary>
        /// The setter casts, so assigning a type that is not a RewardTypeDefinition throws.
        /// </summary>
        IRewardTypeDefinition IRewardDefinition.Type { get { return type; } set { type = (RewardTypeDefinition) value; } }

        public Reward CreateReward(RewardData data) { return GetTypeData().CreateReward(data); }

        public bool Available => type.IsAvailable(GetTypeData());

        /// <summary>
        /// Example: a GoldRewardType asset yields definitionData.Gold, while a type of any class
        /// not checked below throws.
        /// </summary>
        public RewardTypeData GetTypeData() {
            Dorlezo.Util.Assert.NotNull(type, "No Type Defined!");
            if(type is GoldRewardType)
                return definitionData.Gold;
            if(type is RelativeGoldRewardType)
                return definitionData.RelativeGold;
            if(type is PremiumRewardType)
                return definitionData.Premium;
            if(type is AlternateRewardType)
                return definitionData.Alternate;
            if(type is PurchaseItemRewardType)
                return definitionData.PurchaseItem;
            if(type is RandomItemRewardType)
                return definitionData.RandomItem;
            throw new Exception("Unable to find type matching " + type);
        }

        public Sprite GetSprite(Reward reward) {
            return GetTypeData().GetSprite(reward) ?? type.DefaultSprite;
        }

        /// <summary>
        /// Uses the same settings sprite as GetSprite; only the fallback differs, using the big
        /// default.
        /// </summary>
        public Sprite GetBigSprite(Reward reward) {
            return GetTypeData().GetSprite(reward) ?? type.DefaultBigSprite;
        }

        public float Rotation(Reward reward) {
            return GetTypeData().GetRotation(reward);
        }
    }

    /// <summary>
    /// Holds settings for every reward kind, but GetTypeData reads only the slot matching the
    /// definition's type.
    /// </summary>
    [Serializable]
    public class RewardDefinitionData {
        #region Inspector

        [SerializeField]
        public GoldRewardData Gold;

        [SerializeField]
        public RelativeGoldRewardData RelativeGold;

        [SerializeField]
        public PremiumRewardData Premium;

        [SerializeField]
        public PurchaseItemRewardData PurchaseItem;

        [SerializeField]
        public AlternateRewardData Alternate;

        [SerializeField]
        public RandomItemRewardData RandomItem;

        #endregion
    }
}
