/*
 * Data asset that pairs a reward definition with a float choose weight.
 */
using Assets.Scripts.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.LevelSetRewards;
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.LevelSetRewards
{

    [CreateAssetMenu(menuName = "Data/Level Set Reward")]
    public class LevelSetRewardDefinition : SerializableObject, ILevelSetRewardDefinition
    {

        [SerializeField]
        private float chooseWeight;

        [SerializeField]
        private RewardDefinition reward;

        public IRewardDefinition Reward
        {
            get
            {
                // Returns the concrete asset through its interface; null when none is assigned.
                return reward;
            }
        }
        public float ChooseWeight
        {
            get
            {
                return chooseWeight;
            }
        }

    }
}
