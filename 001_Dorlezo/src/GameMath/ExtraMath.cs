/*
 * Integer helper that returns the smaller of two ints, or b when they are equal.
 */
namespace Dorlezo.GameMath
{
    public static class ExtraMath
    {
        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }
    }
}
