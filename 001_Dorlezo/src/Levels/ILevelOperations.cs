using Dorlezo.Enemies;
using Dorlezo.GameMath;

namespace Dorlezo.Levels
{
    /// <summary>
    /// What LevelManager does to a level as it is played.
    /// </summary>
    public interface ILevelOperations
    {
        LevelState State { get; set; }

        void nextStage();
        Enemy buildEnemy(bool allowSuperLoot);
        Level nextLevel();
        BigInteger calculateLevelHealth();
        BigInteger calculateGoldValue();
    }
}
