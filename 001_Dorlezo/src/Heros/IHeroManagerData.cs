using System;
using Dorlezo.GameMath;
using Dorlezo.Management;

namespace Dorlezo.Heros
{
    /// <summary>
    /// Heroes and their balance, in the same order; saved heroes are matched to definitions by
    /// index.
    /// </summary>
    public interface IHeroManagerData : IManagerData
    {
        BigInteger BalanceStartCost { get; }
        int BalanceStartID { get; }
        IHeroDefinition[] Definitions { get; }
        IHeroBalanceData[] BalanceData { get; }
        int ReviveLevelMax { get; }
        int ReviveLevelStart { get; }
        TimeSpan ReviveTimePerLevel { get; }
    }
}
