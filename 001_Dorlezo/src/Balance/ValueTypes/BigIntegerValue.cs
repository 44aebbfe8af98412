using Dorlezo.GameMath;

namespace Dorlezo.Balance.ValueTypes
{
    public class BigIntegerValue : RegistryValue<BigInteger>
    {
        public BigIntegerValue(BigInteger value) : base(value) { }

        internal override double ToDouble() { return Value.Value; }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            switch (modification)
            {
                // Multiply hands the double to MultiplyFloating; Add and Set first build a
                // BigInteger from it.
                case Modification.Multiply: return new BigIntegerValue(BigInteger.MultiplyFloating(Value, amount.ToDouble()));
                case Modification.Add: return new BigIntegerValue(Value + new BigInteger(amount.ToDouble()));
                default: return new BigIntegerValue(new BigInteger(amount.ToDouble()));
            }
        }
    }
}
