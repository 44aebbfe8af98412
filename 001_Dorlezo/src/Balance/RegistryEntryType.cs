namespace Dorlezo.Balance
{
    /// <summary>
    /// The kinds of registry value. Entry is the unset kind and has no value.
    /// </summary>
    public enum RegistryEntryType
    {
        Entry,
        Integer,
        BigInteger,
        Float,
        DataAsset,
        TimeSpan,
        Rational
    }
}
