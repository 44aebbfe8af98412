namespace Dorlezo.Util
{
    public enum DamageSource
    {
        HERO,
        PLAYER_SWIPE,
        CLONE
    }
}
