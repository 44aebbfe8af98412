using Dorlezo.GameMath;
using Dorlezo.Util;

namespace Dorlezo.EventTracking.Triggers
{
    /// <summary>
    /// Fires once the player can afford Target.
    /// </summary>
    public interface IBalanceData : IEventTriggerData
    {
        ShopCost Target { get; }
    }

    /// <summary>
    /// Fires for each boss killed.
    /// </summary>
    public interface IBossKilledData : IEventTriggerData
    {
    }

    /// <summary>
    /// Fires for each boss killed with the excluded damage sources unused during the fight.
    /// </summary>
    public interface IConditionalBossKilledData : IEventTriggerData
    {
        bool WithoutAbilities { get; }
        bool WithoutPlayerAttack { get; }
        bool WithoutHeros { get; }
    }

    /// <summary>
    /// Fires each time EnemyCount enemies (super loot ones only, if set) have been killed.
    /// </summary>
    public interface IEnemiesKilledData : IEventTriggerData
    {
        int EnemyCount { get; }
        bool MustBeSuperLoot { get; }
    }

    /// <summary>
    /// Fires for each boss killed within MaximumTime seconds of its spawn.
    /// </summary>
    public interface IFastBossKillData : IEventTriggerData
    {
        float MaximumTime { get; }
    }

    /// <summary>
    /// Fires each time TargetGold has been gained.
    /// </summary>
    public interface IGoldAcquiredData : IEventTriggerData
    {
        BigInteger TargetGold { get; }
        float EnemyGoldMultiplier { get; }
    }

    /// <summary>
    /// Fires each time heroes have gained LevelCount levels.
    /// </summary>
    public interface IHeroLevelData : IEventTriggerData
    {
        int LevelCount { get; }
    }

    /// <summary>
    /// Fires each time LevelCount levels have been completed.
    /// </summary>
    public interface ILevelBeatenData : IEventTriggerData
    {
        int LevelCount { get; }
    }

    /// <summary>
    /// Fires each time abilities have been used UseCounts times.
    /// </summary>
    public interface IUseAbilityData : IEventTriggerData
    {
        int UseCounts { get; }
    }
}
