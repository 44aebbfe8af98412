namespace Dorlezo.Levels.Dungeons
{
    /// <summary>
    /// A dungeon the DungeonManager can offer; createDungeon builds its level for the player's
    /// level number.
    /// </summary>
    public interface IDungeonData
    {
        Level createDungeon(int level_number);
    }
}
