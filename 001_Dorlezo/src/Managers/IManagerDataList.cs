using Dorlezo.Balance;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Player;

namespace Dorlezo.Managers
{
    /// <summary>
    /// The data of every manager of a game. Default serves the managers that have no data asset
    /// of their own.
    /// </summary>
    public interface IManagerDataList
    {
        IManagerData Default { get; }
        IRegistryData Registry { get; }
        IHeroManagerData Heros { get; }
        LevelManager.ILevelManagerData Level { get; }
        ICloneManagerData Clone { get; }
        IIdleGoldData IdleGold { get; }
    }
}
