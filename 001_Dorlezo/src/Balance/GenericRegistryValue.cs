namespace Dorlezo.Balance
{
    /// <summary>
    /// A value of some registry type: the base of a registry key, or the amount of a modifier.
    /// </summary>
    public abstract class GenericRegistryValue
    {
        /// <summary>
        /// The value as a number, for use as another type's modifier amount.
        /// </summary>
        internal abstract double ToDouble();

        /// <summary>
        /// A new value of this type, changed by the given amount.
        /// </summary>
        internal abstract GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount);

        internal abstract GenericDynamicValue CreateDynamicValue();
    }
}
