namespace Assets.Scripts.Restrictions
{
    /// <summary>
    /// Which restriction a RestrictionCheck forwards to.
    /// </summary>
    public enum RestrictionType
    {
        Level,
        PrestigeCount,
        Gold,
        PlayerLevel,
        Unrestricted
    }
}
