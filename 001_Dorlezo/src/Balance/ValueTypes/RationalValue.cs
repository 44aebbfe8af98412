/*
 * A registry value holding a Rational; a RationalValue amount is used exactly, and any other
 * amount is first turned into a fraction.
 */
using System;
using Dorlezo.GameMath;

namespace Dorlezo.Balance.ValueTypes
{
    /// <summary>
    /// An amount of another type is taken to a millionth.
    /// </summary>
    public class RationalValue : RegistryValue<Rational>
    {
        public RationalValue(Rational value) : base(value) { }

        internal override double ToDouble() { return Value.ToDouble(); }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            var rational = amount as RationalValue;
            // For example, an amount of 0.25 becomes 250000/1000000 before GetReduced.
            Rational by = rational != null ? rational.Value : new Rational((long)Math.Round(amount.ToDouble() * 1000000), 1000000).GetReduced();
            switch (modification)
            {
                case Modification.Multiply: return new RationalValue(Value * by);
                case Modification.Add: return new RationalValue(Value + by);
                default: return new RationalValue(by);
            }
        }
    }
}
