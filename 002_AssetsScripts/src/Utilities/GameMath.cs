using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    ///     Utility class for common mathematical operations and vector formulas.
    /// </summary>
    public static class GameMath
    {
        /// <summary>
        ///     Returns 1 if the given float is positive or zero, -1 if it is negative.
        /// </summary>
        /// <param name="f">Float to be evaluated</param>
        /// <returns>Returns 1 if the given float is positive or zero, -1 if it is negative.</returns>
        public static int Sign(float f)
        {
            // NaN fails the comparison and gives -1. -0f equals zero and gives 1.
            return f >= 0 ? 1 : -1;
        }
    }
}
