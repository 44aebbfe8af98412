using Dorlezo.GameMath;

namespace Dorlezo.PlayerAbilities
{
    /// <summary>
    /// An ability's settings: its timing, its effect and cost per level, and the instance it
    /// creates. Times are in seconds.
    /// </summary>
    public interface IAbilityDefinition
    {
        string GUID { get; }
        string Name { get; }

        /// <summary>
        /// The data of an ability that has nothing saved.
        /// </summary>
        AbilityData DefaultData { get; }

        PlayerAbility createInstance(AbilityData data);

        /// <summary>
        /// Abilities that cannot be used while this one is active.
        /// </summary>
        IAbilityDefinition[] BlockWhileActive { get; }

        /// <summary>
        /// Premium cost to clear the cooldown.
        /// </summary>
        int ResetCost { get; }

        bool PersistThroughPrestige { get; }

        float Duration { get; }
        float Cooldown { get; }
        float StartDelay { get; }

        float ScalingStart { get; }
        float ScalingValue { get; }
        float ScalingOffset { get; }

        BigInteger InitialCost { get; }
        float CostBase { get; }
    }
}
