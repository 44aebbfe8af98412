using System;

namespace Assets.Scripts.Pickups
{
    /// <summary>
    /// Contains a tier of rewards that can be pulled from at a specified rate
    /// </summary>
    [Serializable]
    public class RewardTier
    {
        public PickupDefinition[] rewards;

        /// <summary>
        /// Spine skin name, used for both the dropping character and its chest.
        /// </summary>
        public string skin;

        /// <summary>
        /// the rate at which this reward will appear
        /// </summary>
        public float weight;
    }
}
