namespace Assets.Scripts.Shop
{
    /// <summary>
    /// The currency a generic shop item costs.
    /// </summary>
    public enum GenericCost
    {
        Premium,
        Gold
    }
}
