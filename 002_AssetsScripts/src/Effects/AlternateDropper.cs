/*
 * Single-instance CollectableDropper for BigInteger amounts that supplies the arithmetic the base
 * class uses: splitting, adding and comparing with an int.
 */
using Dorlezo.GameMath;
using Dorlezo.Util;
using UnityEngine;
using Dorlezo.WorldObjects;

namespace Assets.Scripts.Effects
{
    public class AlternateDropper : CollectableDropper<BigInteger>
    {
        public static AlternateDropper Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Instance is set only after checking that it is still empty.
            Assert.Null(Instance, "Only one AlternateDropper is allowed.");
            Instance = this;
        }

        /// <summary>
        /// Integer division into over parts, returning the quotient with the leftover in remainder:
        /// 10 over 3 gives 3 with remainder 1.
        /// </summary>
        protected override BigInteger Split(BigInteger amount, int over, out BigInteger remainder)
        {
            BigInteger value;
            BigInteger.Divide(amount, (BigInteger)over, out value, out remainder);
            return value;
        }

        protected override BigInteger Add(BigInteger a, BigInteger b)
        {
            return a + b;
        }

        /// <summary>
        /// Returns the sign of val minus i as 1, -1 or 0.
        /// </summary>
        protected override int Compare(BigInteger val, int i)
        {
            if (val > (BigInteger)i)
                return 1;
            if (val < (BigInteger)i)
                return -1;
            return 0;
        }
    }
}
