using Dorlezo.Balance;
using Dorlezo.Heros;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Player;
using Dorlezo.PlayerAbilities;
using Dorlezo.Rewards;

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
        IAbilityManagerData Abilities { get; }
        IItemManagerData Items { get; }
        IRewardManagerData Rewards { get; }
        LevelManager.ILevelManagerData Level { get; }
        ICloneManagerData Clone { get; }
        IIdleGoldData IdleGold { get; }
    }
}
