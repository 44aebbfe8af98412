/*
 * Remaps a float linearly from one range to another, without clamping.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class MathExtensions
    {
        public static float Map(this float value, float fromSource, float toSource, float fromTarget, float toTarget)
        {
            // For example, 5 mapped from 0..10 to 100..200 gives 0.5 * 100 + 100 = 150; equal
            // source ends divide by zero.
            return (value - fromSource) / (toSource - fromSource) * (toTarget - fromTarget) + fromTarget;
        }
    }
}
