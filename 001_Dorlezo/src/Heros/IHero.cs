/*
 * Read-only view of a hero that is also a multi-level store item over BigInteger: its definition,
 * current state and level, damage figures and evolution values, with Strike as its one action.
 */
using System;
using Dorlezo.GameMath;
using Dorlezo.Heros.Attributes;
using Dorlezo.Util.Store;

namespace Dorlezo.Heros
{
    public interface IHero : IMultiLevelStoreItem<BigInteger>
    {
        IHeroDefinition Definition { get; }
        HeroState State { get; }
        BigInteger DamagePerSecond { get; }
        BigInteger DamagePerAttack { get; }
        float AttacksPerSecond { get; }
        int Level { get; }
        TimeSpan DeathTimer { get; }
        HeroAttribute[] Attributes { get; }
        int EvolutionCount { get; }
        int EvolutionModifier { get; }

        void Strike();
    }
}
