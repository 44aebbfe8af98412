using Dorlezo.Enemies;
using Dorlezo.GameMath;

namespace Dorlezo.Levels
{
    /// <summary>
    /// A level as the game shows it. CurrentStage counts from 1 to MaxStages.
    /// </summary>
    public interface ILevel
    {
        LevelType LevelType { get; }
        int LevelNumber { get; }
        int CurrentStage { get; }
        int MaxStages { get; }
        LevelState State { get; }
        BigInteger EnemyHealth { get; }
        BigInteger GoldValue { get; }
        bool CanGrind { get; }
        bool IsLastStage { get; }

        EnemyType[] getStagePattern();
    }
}
