namespace Dorlezo.Rewards
{
    /// <summary>
    /// A configured reward: its type and the data that builds a Reward of that type.
    /// </summary>
    public interface IRewardDefinition
    {
        /// <summary>
        /// Settable so a loaded reward can be given back the configured type with its GUID.
        /// </summary>
        IRewardTypeDefinition Type { get; set; }

        /// <summary>
        /// False when the reward has nothing to give, so pickers should skip it.
        /// </summary>
        bool Available { get; }

        Reward CreateReward(RewardData data);
    }
}
