namespace Dorlezo.Util
{
    public enum DamageSource
    {
        HERO,
        PLAYER_TAP,
        PLAYER_SWIPE,
        CLONE
    }
}
