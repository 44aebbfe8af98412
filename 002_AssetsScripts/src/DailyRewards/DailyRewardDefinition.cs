/*
 * A data asset, created from the Data/Daily Reward menu, that exposes its serialized reward
 * definition through IDailyRewardDefinition.
 */
using Assets.Scripts.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.DailyRewards;
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.DailyRewards
{
    [CreateAssetMenu(menuName = "Data/Daily Reward")]
    public class DailyRewardDefinition : SerializableObject, IDailyRewardDefinition
    {
        [SerializeField]
        private RewardDefinition reward;

        public IRewardDefinition Reward => reward;
    }
}
