/*
 * A registry value holding an int, whose changes are computed in double and then rounded back.
 */
using System;

namespace Dorlezo.Balance.ValueTypes
{
    /// <summary>
    /// Changes are rounded to the nearest whole number.
    /// </summary>
    public class IntegerValue : RegistryValue<int>
    {
        public IntegerValue(int value) : base(value) { }

        internal override double ToDouble() { return Value; }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            switch (modification)
            {
                // Math.Round rounds halves to even: 7 × 1.5 = 10.5 gives 10, while 5 + 0.5 = 5.5
                // gives 6.
                case Modification.Multiply: return new IntegerValue((int)Math.Round(Value * amount.ToDouble()));
                case Modification.Add: return new IntegerValue((int)Math.Round(Value + amount.ToDouble()));
                default: return new IntegerValue((int)Math.Round(amount.ToDouble()));
            }
        }
    }
}
