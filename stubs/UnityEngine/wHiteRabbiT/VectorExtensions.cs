// Stand-in for the wHiteRabbiT Unity extensions: the vector multiplication the scripts call.
using UnityEngine;

namespace wHiteRabbiT.Unity.Extensions
{
    public static class VectorExtensions
    {
        // Component by component: (2, 3) times (0.5, 0) is (1, 0).
        public static Vector2 Multiply(this Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
