using System;

namespace Dorlezo.Balance.ValueTypes
{
    /// <summary>
    /// An asset is no number: it can only be replaced by another asset.
    /// </summary>
    public class DataAssetValue : RegistryValue<DataAsset>
    {
        public DataAssetValue(DataAsset value) : base(value) { }

        internal override double ToDouble()
        {
            throw new NotSupportedException("A data asset is not a number");
        }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            var asset = amount as DataAssetValue;
            if (modification != Modification.Set || asset == null)
                throw new NotSupportedException("A data asset can only be set to another data asset");
            return asset;
        }
    }
}
