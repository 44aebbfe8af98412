/*
 * A registry value holding a TimeSpan; Add and Set read the amount as seconds, while Multiply
 * scales the span itself.
 */
using System;

namespace Dorlezo.Balance.ValueTypes
{
    /// <summary>
    /// As an amount, a span counts in seconds.
    /// </summary>
    public class TimeSpanValue : RegistryValue<TimeSpan>
    {
        public TimeSpanValue(TimeSpan value) : base(value) { }

        internal override double ToDouble() { return Value.TotalSeconds; }

        internal override GenericRegistryValue Modify(Modification modification, GenericRegistryValue amount)
        {
            switch (modification)
            {
                // Ticks are scaled and the fraction is dropped: 10 s × 1.5 gives 15 s.
                case Modification.Multiply: return new TimeSpanValue(TimeSpan.FromTicks((long)(Value.Ticks * amount.ToDouble())));
                // A 90 s span with an amount of 30 gives 2 minutes.
                case Modification.Add: return new TimeSpanValue(Value + TimeSpan.FromSeconds(amount.ToDouble()));
                default: return new TimeSpanValue(TimeSpan.FromSeconds(amount.ToDouble()));
            }
        }
    }
}
