namespace Dorlezo.Heros
{
    /// <summary>
    /// Where a hero stands; each name is also the name of an animation.
    /// </summary>
    public enum HeroPosition
    {
        GROUND,
        AIR
    }
}
