/*
 * Base for per-type reward settings: each builds its reward and may supply a sprite and rotation.
 */
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.Rewards {
    public abstract class RewardTypeData {
        public abstract Reward CreateReward(RewardData data);

        /// <summary>
        /// Null tells RewardDefinition to use the type asset's default sprite.
        /// </summary>
        public virtual Sprite GetSprite(Reward reward) { return null; }

        public virtual float GetRotation(Reward reward) { return 0; }
    }
}
