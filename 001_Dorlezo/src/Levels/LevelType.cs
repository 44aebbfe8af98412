/*
 * Kind of level, normal or dungeon, each with an upper-case alias of the same value.
 */
namespace Dorlezo.Levels
{
    public enum LevelType
    {
        Normal = 0,
        NORMAL = Normal,

        Dungeon = 1,
        DUNGEON = Dungeon
    }
}
