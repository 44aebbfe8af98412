using Dorlezo.GameMath;

namespace Dorlezo.Enemies
{
    /// <summary>
    /// An enemy with health that damage takes away, and the gold it drops when it dies.
    /// </summary>
    public class Enemy : IEnemy
    {
        public Enemy(BigInteger health, BigInteger gold) : this(health, gold, EnemyType.STANDARD) { }

        internal Enemy(BigInteger health, BigInteger gold, EnemyType type)
        {
            MaxHealth = health;
            Health = health;
            GoldValue = gold;
            EnemyType = type;
        }

        public BigInteger Health { get; private set; }
        public BigInteger MaxHealth { get; private set; }
        public BigInteger GoldValue { get; private set; }
        public EnemyType EnemyType { get; private set; }

        public float PercentHealth
        {
            get { return MaxHealth > 0 ? (float)(Health.Value / MaxHealth.Value) : 0f; }
        }

        public bool IsDead { get { return Health <= 0; } }

        /// <summary>
        /// Health never drops below zero.
        /// </summary>
        internal void damage(BigInteger amount)
        {
            Health = Health > amount ? Health - amount : (BigInteger)0;
        }
    }
}
