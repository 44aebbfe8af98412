// Stand-in for UnityEngine.Random (Unity engine): one seeded generator (PlayerLoop.Seed sets it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random s_Random = new System.Random();

        public static float value { get { return (float)s_Random.NextDouble(); } }

        // min inclusive, max inclusive.
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

        // min inclusive, max exclusive (min when they are equal).
        public static int Range(int min, int max) { return max > min ? s_Random.Next(min, max) : min; }

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = value * 2f * Mathf.PI;
                var radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
