/*
 * Rewards a random item drawn from a category at or above a minimum rarity. This is the only type
 * here that overrides IsAvailable; it asks RandomItemReward whether any item fits the category and
 * rarity. Sprite and rotation depend on which item the given reward chose, so they are read from
 * that reward instance rather than from the settings.
 */
using System;
using Assets.Scripts.Items;
using Dorlezo.Rewards;
using Dorlezo.Rewards.Types;
using UnityEngine;

namespace Assets.Scripts.Rewards.Types {
    [CreateAssetMenu(menuName = "Data/Reward Types/Random Item")]
    public class RandomItemRewardType : RewardTypeDefinition {
        public override bool IsAvailable(RewardTypeData data) {
            // Throws if handed settings of another kind; RewardDefinition.Available passes the
            // RandomItem slot for this type.
            var rewardData = (RandomItemRewardData) data;
            return rewardData.IsAvailable();
        }
    }

    [Serializable]
    public class RandomItemRewardData : RewardTypeData {
        #region Inspector

        [SerializeField]
        private RandomItemRewardDataValue value;

        #endregion

        public override Reward CreateReward(RewardData data) {
            return new RandomItemReward(data, value.Category, value.MinimumRarity);
        }

        public override Sprite GetSprite(Reward reward) {
            // The reward must be a RandomItemReward whose chosen definition is an ItemDefinition,
            // or these casts throw.
            var random     = (RandomItemReward) reward;
            var definition = (ItemDefinition) random.ChosenDefinition;
            return definition.Sprite;
        }

        public override float GetRotation(Reward reward) {
            var random     = (RandomItemReward) reward;
            var definition = (ItemDefinition) random.ChosenDefinition;
            return definition.SpriteRotation;
        }

        public bool IsAvailable() {
            return RandomItemReward.HasItems(value.Category, value.MinimumRarity);
        }
    }

    [Serializable]
    public class RandomItemRewardDataValue {
        #region Inspector

        [SerializeField]
        private CategoryDefinition category;

        [SerializeField]
        private int minimumRarity;

        #endregion

        public CategoryDefinition Category { get { return category; } }
        public int                MinimumRarity { get { return minimumRarity; } }
    }
}
