/*
 * Describes one kind of chest as an asset made from the Data/Chest menu. It holds drop weights,
 * unlock time, rewards, name, a free flag and visuals, all exposed through read-only properties
 * and the IChestDefinition interface.
 */
using Assets.Scripts.LevelSetRewards;
using Dorlezo.Chests;
using Dorlezo.LevelSetRewards;
using Dorlezo.Util.LitJson;
using Assets.Scripts.Utilities.Properties;
using System;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;
using Assets.Scripts.Utilities;

namespace Assets.Scripts.Chests
{
    [CreateAssetMenu(menuName = "Data/Chest")]
    public class ChestDefinition : SerializableObject, IChestDefinition
    {
        [SerializeField]
        private float weight;

        [SerializeField]
        private float prestigeWeight;

        [SerializeField]
        private UnityTimeSpan unlockTime;

        [SerializeField]
        private LevelSetRewardDefinition[] rewards;

        [SerializeField]
        private string displayName;

        [DontSerialize]
        [SerializeField]
        private Sprite icon;

        [DontSerialize]
        [SerializeField]
        private ChestSkeleton skeleton;

        [SerializeField]
        private bool free;

        public string DisplayName
        {
            get { return displayName; }
        }

        public float Weight
        {
            get { return weight; }
        }

        public float PrestigeWeight
        {
            get { return prestigeWeight; }
        }

        public TimeSpan UnlockTime
        {
            // Converted from the serialized UnityTimeSpan on every read.
            get { return unlockTime.ToTimeSpan(); }
        }

        public ILevelSetRewardDefinition[] Rewards
        {
            // The concrete array is returned as the interface array, so callers get the asset's
            // own array, not a copy.
            get { return rewards; }
        }

        public bool Free
        {
            get { return free; }
        }

        public Sprite Icon
        {
            get { return icon; }
        }

        public ChestSkeleton Skeleton
        {
            get { return skeleton; }
        }
    }
}
