/*
 * Returns a random point sized to a Rect.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class RectExtensions
    {
        public static Vector2 RandomPoint(this Rect rect)
        {
            var rx = UnityEngine.Random.value;
            var ry = UnityEngine.Random.value;

            // Measured from the origin, not from rect.position, so the point lies in 0..width by
            // 0..height.
            var result = new Vector2(rx * rect.width, ry * rect.height);
            return result;
        }
    }
}
