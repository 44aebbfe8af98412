/*
 * Names the reward registered for one day, again after each collection.
 */
using Dorlezo.Rewards;

namespace Dorlezo.DailyRewards
{
    public interface IDailyRewardDefinition
    {
        IRewardDefinition Reward { get; }
    }
}
