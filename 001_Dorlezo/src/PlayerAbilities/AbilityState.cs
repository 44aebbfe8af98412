namespace Dorlezo.PlayerAbilities
{
    /// <summary>
    /// Where an ability is in its cycle LOCKED, READY, ACTIVE, COOLDOWN, READY; a transient copy
    /// runs as TRANSIENT_ACTIVE. Available is READY: an ability that starts Available is unlocked.
    /// </summary>
    public enum AbilityState
    {
        LOCKED = 0,
        READY = 1,
        Available = READY,
        ACTIVE = 2,
        COOLDOWN = 3,
        TRANSIENT_ACTIVE = 4
    }
}
