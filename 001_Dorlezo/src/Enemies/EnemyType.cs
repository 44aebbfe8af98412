namespace Dorlezo.Enemies
{
    /// <summary>
    /// The kinds of enemy. Callers spell them in several ways; the names of one kind are aliases
    /// with the same value, so each switch still sees four distinct spawned kinds.
    /// </summary>
    public enum EnemyType
    {
        Normal = 0,
        NORMAL = Normal,
        STANDARD = Normal,
        Basic = Normal,

        MiniBoss = 1,
        MINI_BOSS = MiniBoss,
        Miniboss = MiniBoss,
        REGIONAL = MiniBoss,
        Final = MiniBoss,

        Boss = 2,
        BOSS = Boss,

        SuperLoot = 3,
        Bonus = SuperLoot,
        DUNGEON_BOSS = SuperLoot,

        Ranged = 4
    }
}
