namespace Assets.Scripts.Shop.Items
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
