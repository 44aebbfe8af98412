using Dorlezo.Rewards;

namespace Dorlezo.LevelSetRewards
{
    /// <summary>
    /// A reward that may be chosen, as likely as its ChooseWeight.
    /// </summary>
    public interface ILevelSetRewardDefinition
    {
        IRewardDefinition Reward { get; }

        float ChooseWeight { get; }
    }
}
