namespace Dorlezo.PlayerAbilities
{
    /// <summary>
    /// An ability that damages the enemy once, DamageDelay seconds after it is used.
    /// </summary>
    public interface IDamageEnemyAbility : IAbilityDefinition
    {
        float DamageDelay { get; }
    }
}
