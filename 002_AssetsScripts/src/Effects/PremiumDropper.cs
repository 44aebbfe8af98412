/*
 * Drops premium currency held as ProtectedInt, supplies the arithmetic the shared dropper needs,
 * and keeps a static Instance.
 */
using NordeVex.Encryption;
using Dorlezo.GameMath;
using Dorlezo.Util;

namespace Assets.Scripts.Effects
{
    public class PremiumDropper : CollectableDropper<ProtectedInt>
    {
        public static PremiumDropper Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Expects only one instance; Instance then points to this one.
            Assert.Null(Instance, "Only one PremiumDropper is allowed.");
            Instance = this;
        }

        protected override ProtectedInt Split(ProtectedInt amount, int over, out ProtectedInt remainder)
        {
            // The remainder is taken on the plain int value, so 7 over 3 leaves 1; the per-coin
            // share uses ProtectedInt's own division.
            remainder = (ProtectedInt)((int)amount % over);
            return amount / over;
        }

        protected override ProtectedInt Add(ProtectedInt a, ProtectedInt b)
        {
            return a + b;
        }

        protected override int Compare(ProtectedInt val, int i)
        {
            if (val > i)
                return 1;
            if (val < i)
                return -1;
            return 0;
        }
    }
}
