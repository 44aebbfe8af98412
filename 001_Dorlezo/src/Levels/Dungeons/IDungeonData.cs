using Dorlezo.Rewards;

namespace Dorlezo.Levels.Dungeons
{
    /// <summary>
    /// A dungeon the DungeonManager can offer; createDungeon builds its level for the player's
    /// level number, and completing it pays each of its Rewards.
    /// </summary>
    public interface IDungeonData
    {
        Level createDungeon(int level_number);
        IRewardDefinition[] Rewards { get; }
    }
}
