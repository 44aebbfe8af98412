/*
 * One statistic: a serialized BigInteger value and an event that passes the current value to
 * listeners. The constructor starts the value at zero and calls Construct, which creates a new
 * OnChange event.
 */
using Dorlezo.GameMath;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;

namespace Dorlezo.Statistics
{
    class StatisticEntry : Constructible
    {
        internal DockyardEvent<BigInteger> OnChange;
        [SerializeField]
        internal BigInteger Value { get; set; }

        internal StatisticEntry()
        {
            Value = 0;
            Construct();
        }

        public void Construct()
        {
            OnChange = new DockyardEvent<BigInteger>();
        }

        internal void Fire()
        {
            // Firing with no event created is a no-op.
            if (OnChange != null) OnChange.Fire(Value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
