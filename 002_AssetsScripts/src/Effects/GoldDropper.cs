/*
 * Drops gold coins whose values are BigInteger through the shared dropper, and exposes the single
 * instance as a static property.
 */
using Dorlezo.GameMath;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Drops gold collectables that then lerp into the main gold display.
    /// </summary>
    public class GoldDropper: CollectableDropper<BigInteger>
    {
        public static GoldDropper Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Expects that no other GoldDropper has set Instance yet; this one is then stored.
            Assert.Null(Instance, "Only one gold dropper allowed");
            Instance = this;
        }

        protected override BigInteger Split(BigInteger amount, int over, out BigInteger remainder)
        {
            BigInteger result;
            // One division gives both the per-coin share and the remainder; for example, 10 over 3
            // gives 3 and 1.
            BigInteger.Divide(amount, (BigInteger)over, out result, out remainder);
            return result;
        }

        protected override BigInteger Add(BigInteger a, BigInteger b)
        {
            return a + b;
        }

        protected override int Compare(BigInteger val, int i)
        {
            // The int coin count is converted to BigInteger so both sides are compared as the same
            // type.
            if (val > (BigInteger)i)
                return 1;
            if (val < (BigInteger)i)
                return -1;
            return 0;
        }

    }
}
