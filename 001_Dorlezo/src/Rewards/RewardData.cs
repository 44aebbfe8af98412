/*
 * Per-instance reward settings: a value multiplier and whether the reward may be collected more
 * than once; RewardManager.RegisterReward attaches the definition.
 */
namespace Dorlezo.Rewards
{
    public class RewardData
    {
        /// <summary>
        /// The multiplier-only form allows one collection; the bool-only form uses a multiplier of
        /// 1.
        /// </summary>
        public RewardData(float multiplier) : this (multiplier, false) { }
        public RewardData(bool allowMultiCollection) : this(1, allowMultiCollection) { }
        public RewardData(float multiplier, bool allowMultiCollection)
        {
            this.Multiplier = multiplier;
            this.AllowMultiCollection = allowMultiCollection;
        }
        
        public IRewardDefinition Definition { get; internal set; }
        public float Multiplier { get; private set; }
        public bool AllowMultiCollection { get; private set; }
    }
}
