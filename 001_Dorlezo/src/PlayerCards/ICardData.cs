using Dorlezo.Balance;
using Dorlezo.GameMath;

namespace Dorlezo.PlayerCards
{
    /// <summary>
    /// A card: up to MaxLevel levels, each level costing ScalingCoeff * (level+1)^ScalingPow
    /// shards, and modifiers that grow with the level.
    /// </summary>
    public interface ICardData
    {
        string CardKey { get; }

        int MaxLevel { get; }

        Rational ScalingCoeff { get; }

        double ScalingPow { get; }

        ILevelableModifierDefinition[] Modifications { get; }
    }
}
