/*
 * Base for reward-type assets. Each subclass marks a kind of reward and carries the default
 * sprites that RewardDefinition falls back to, plus an availability test over that kind's
 * settings.
 */
using Assets.Scripts.Rewards.Types;
using Assets.Scripts.Utilities;
using Dorlezo.IDs;
using Dorlezo.Management;
using Dorlezo.Rewards;
using Dorlezo.Util.LitJson;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.Rewards {
    public abstract class RewardTypeDefinition : SerializableObject, IRewardTypeDefinition {
        #region Inspector

        [SerializeField, DontSerialize]
        private Sprite defaultSprite;

        [SerializeField, DontSerialize]
        private Sprite defaultBigSprite;

        #endregion

        public Sprite DefaultSprite { get { return defaultSprite; } }
        public Sprite DefaultBigSprite { get { return defaultBigSprite; } }

        /// <summary>
        /// Every type is available unless overridden; the random-item type overrides this to check
        /// for items.
        /// </summary>
        public virtual bool IsAvailable(RewardTypeData data) { return true; }
    }
}
