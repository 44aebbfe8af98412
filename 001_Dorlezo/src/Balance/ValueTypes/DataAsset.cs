namespace Dorlezo.Balance.ValueTypes
{
    /// <summary>
    /// A data asset that a registry value can hold.
    /// </summary>
    public interface DataAsset
    {
    }
}
