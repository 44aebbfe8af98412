using Dorlezo.Balance;

namespace Dorlezo.Heros.Attributes
{
    /// <summary>
    /// An attribute a hero unlocks at LevelRequired: a damage multiplier, a share of hero DPS
    /// added to tap damage, and a registry modification.
    /// </summary>
    public interface HeroAttributeDefinition
    {
        string Name { get; }
        float DamageMultiplier { get; }
        float TapDamageBump { get; }
        IModifierDefinition Modification { get; }
        int LevelRequired { get; }
    }
}
