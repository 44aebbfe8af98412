namespace Dorlezo.Rewards
{
    /// <summary>
    /// How a reward is paid out: INSTANT credits the bank directly; any other goes through the
    /// droppers, LERP with the interpolated drop. Automatic is the same as AUTO.
    /// </summary>
    public enum CollectionType
    {
        AUTO = 0,
        Automatic = AUTO,
        INSTANT = 1,
        LERP = 2
    }
}
