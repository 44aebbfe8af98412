/*
 * What the game reads of an enemy: health, fraction left, gold dropped and kind.
 */
using Dorlezo.GameMath;

namespace Dorlezo.Enemies
{
    public interface IEnemy
    {
        BigInteger Health { get; }
        BigInteger MaxHealth { get; }
        float PercentHealth { get; }
        BigInteger GoldValue { get; }
        EnemyType EnemyType { get; }
    }
}
