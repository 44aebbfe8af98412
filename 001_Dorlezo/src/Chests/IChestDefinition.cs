using System;
using Dorlezo.LevelSetRewards;
using Dorlezo.Util.LitJson;

namespace Dorlezo.Chests
{
    /// <summary>
    /// A chest: how likely it drops (Weight, PrestigeWeight once the player has prestiged), how
    /// long it takes to unlock, and the rewards one of which it holds. A Free chest opens early at
    /// no cost. Slots save it by GUID.
    /// </summary>
    public interface IChestDefinition : ISerializableObject
    {
        string DisplayName { get; }

        float Weight { get; }

        float PrestigeWeight { get; }

        TimeSpan UnlockTime { get; }

        ILevelSetRewardDefinition[] Rewards { get; }

        bool Free { get; }
    }
}
