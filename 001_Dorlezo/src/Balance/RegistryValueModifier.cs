using System.Globalization;

namespace Dorlezo.Balance
{
    /// <summary>
    /// One change added to a registry value; it is removed again by this same instance.
    /// </summary>
    public class RegistryValueModifier
    {
        public RegistryValueModifier(Modification modification, GenericRegistryValue value)
        {
            Modification = modification;
            Value = value;
        }

        public Modification Modification { get; private set; }

        public GenericRegistryValue Value { get; private set; }

        /// <summary>
        /// A multiplier as a percentage change (1.25 gives "+25%"), an addition with its sign
        /// ("+5"), a replacement as "=" and the value.
        /// </summary>
        public string ReadableChange()
        {
            switch (Modification)
            {
                case Modification.Multiply:
                    return ((Value.ToDouble() - 1) * 100).ToString("+0;-0", CultureInfo.InvariantCulture) + "%";
                case Modification.Add:
                    return Value.ToDouble().ToString("+0.##;-0.##", CultureInfo.InvariantCulture);
                default:
                    return "=" + Value;
            }
        }
    }
}
