using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilities.Geometry
{
    /// <summary>
    /// A simple polygon, its corners in order (either winding; it may be concave).
    /// </summary>
    public class Polygon
    {
        public Vector2[] Points { get; protected set; }

        protected Polygon()
        {
        }

        public Polygon(Vector2[] points)
        {
            Points = points;
        }

        /// <summary>
        /// Splits the polygon into triangles that cover it exactly, by cutting off one convex
        /// corner with no other corner inside it at a time (ear clipping).
        /// </summary>
        public IEnumerable<Triangle> Triangulate()
        {
            var remaining = new List<Vector2>(Points);
            float winding = SignedArea(remaining) >= 0 ? 1f : -1f;

            while (remaining.Count > 3)
            {
                int ear = FindEar(remaining, winding);
                int count = remaining.Count;
                yield return new Triangle(remaining[(ear + count - 1) % count], remaining[ear], remaining[(ear + 1) % count]);
                remaining.RemoveAt(ear);
            }
            if (remaining.Count == 3)
            {
                yield return new Triangle(remaining[0], remaining[1], remaining[2]);
            }
        }

        /// <summary>
        /// A corner that turns with the polygon's winding and holds no other corner; a polygon
        /// that has none (it crosses itself) gives its first corner.
        /// </summary>
        private static int FindEar(List<Vector2> points, float winding)
        {
            int count = points.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 a = points[(i + count - 1) % count];
                Vector2 b = points[i];
                Vector2 c = points[(i + 1) % count];
                if (Cross(a, b, c) * winding <= 0)
                {
                    continue;
                }

                bool empty = true;
                for (int j = 0; j < count && empty; j++)
                {
                    Vector2 p = points[j];
                    if (p == a || p == b || p == c)
                    {
                        continue;
                    }
                    empty = !Inside(p, a, b, c, winding);
                }
                if (empty)
                {
                    return i;
                }
            }
            return 0;
        }

        private static bool Inside(Vector2 p, Vector2 a, Vector2 b, Vector2 c, float winding)
        {
            return Cross(a, b, p) * winding >= 0 && Cross(b, c, p) * winding >= 0 && Cross(c, a, p) * winding >= 0;
        }

        private static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        private static float SignedArea(List<Vector2> points)
        {
            float area = 0f;
            for (int i = 0; i < points.Count; i++)
            {
                Vector2 a = points[i];
                Vector2 b = points[(i + 1) % points.Count];
                area += a.x * b.y - b.x * a.y;
            }
            return area / 2f;
        }
    }
}
