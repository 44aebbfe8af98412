using Dorlezo.Management;

namespace Dorlezo.Rewards
{
    public interface IRewardManagerData : IManagerData
    {
        /// <summary>
        /// Every reward type; loaded rewards are matched to these by GUID.
        /// </summary>
        IRewardTypeDefinition[] Types { get; }
    }
}
