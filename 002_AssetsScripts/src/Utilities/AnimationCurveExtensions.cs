/*
 * Adds End, which returns the time of a curve's last keyframe. For example, keys at 0 and 0.4 give
 * 0.4.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class AnimationCurveExtensions
    {
        public static float End(this AnimationCurve curve) {
            return curve[curve.length - 1].time;
        }
    }
}
