using Dorlezo.Balance;
using Dorlezo.Chests;
using Dorlezo.Heros;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Player;
using Dorlezo.PlayerAbilities;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using Dorlezo.Rewards;
using Dorlezo.Tutorials;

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
        IQuestManagerData Quests { get; }
        IDailyQuestData DailyQuests { get; }
        ITutorialTrackerData TutorialTracker { get; }
        IChestManagerData Chest { get; }
    }
}
