/*
 * A registry value holding a float; amounts of any type arrive as doubles and each result is
 * narrowed back to float.
 */
namespace Dorlezo.Balance.ValueTypes
{
    public class FloatValue : RegistryValue<float>
    {
        public FloatValue(float value) : base(value) { }

        /// <summary>
        /// These conversions let a FloatValue be read as a float, and let a float literal stand
        /// where a FloatValue is expected.
        /// </summary>
        public static implicit operator float(FloatValue value) { return value.Value; }
        public static implicit operator FloatValue(float value) { return new FloatValue(value); }

        internal override double ToDouble() { return Value; }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            switch (modification)
            {
                // The product is formed in double and cast once: 1.5 × 3 gives 4.5.
                case Modification.Multiply: return new FloatValue((float)(Value * amount.ToDouble()));
                case Modification.Add: return new FloatValue((float)(Value + amount.ToDouble()));
                default: return new FloatValue((float)amount.ToDouble());
            }
        }
    }
}
