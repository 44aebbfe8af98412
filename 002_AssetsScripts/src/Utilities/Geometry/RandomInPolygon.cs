/*
 * Samples random points spread evenly over the area of a polygon. The constructor triangulates the
 * polygon through Polygon.Triangulate and computes each triangle's area and perimeter. RandomPoint
 * picks a triangle, passing each triangle's area as its weight, then draws a point inside it with
 * a square-root warp that keeps the density even. Triangle is a three-point Polygon that caches
 * its Area and Perimeter once CalculateGeometry runs.
 */
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Util.Extensions;
using UnityEngine;

namespace Assets.Scripts.Utilities.Geometry
{
    public class RandomInPolygon
    {
        public List<Triangle> Triangles { get; private set; }

        public RandomInPolygon(List<Vector2> points)
        {
            var polygon = new Polygon(points.ToArray());
            Triangles = polygon.Triangulate().ToList();

            foreach (var t in Triangles)
            {
                // Must run before any sampling, because Area stays 0 until computed and is the
                // weight used by RandomTriangle.
                t.CalculateGeometry();
            }
        }

        public Vector2 RandomPoint()
        {
            var r1 = Random.value;
            var r2 = Random.value;

            var t = RandomTriangle();
            var a = t.Points[0];
            var b = t.Points[1];
            var c = t.Points[2];

            // With s = sqrt(r1), the weights (1 - s), s(1 - r2) and s*r2 sum to 1; for example r1
            // = 0.25 and r2 = 0.5 give 0.5a + 0.25b + 0.25c. Without the square root, points would
            // bunch near a.
            return (1 - Mathf.Sqrt(r1)) * a + Mathf.Sqrt(r1) * (1 - r2) * b + Mathf.Sqrt(r1) * r2 * c;
        }

        public Triangle RandomTriangle()
        {
            // The selection weight is each triangle's cached Area, so larger triangles are chosen
            // more often.
            return Triangles.RandomByWeight(t => t.Area);
        }
    }

    public class Triangle : Polygon
    {
        public Triangle(Vector2 p0, Vector2 p1, Vector2 p2)
        {
            Points = new[] {p0, p1, p2};
        }

        public float Area { get; private set; }
        public float Perimeter { get; private set; }

        /// <summary>
        /// Sides run p0 to p1, p1 to p2 and p2 to p0; the results are stored, not recomputed on
        /// read.
        /// </summary>
        public void CalculateGeometry()
        {
            var side0 = Vector2.Distance(Points[0], Points[1]);
            var side1 = Vector2.Distance(Points[1], Points[2]);
            var side2 = Vector2.Distance(Points[2], Points[0]);

            Perimeter = side0 + side1 + side2;

            var semiPerimeter = Perimeter / 2;

            // Heron's formula. For a 3-4-5 triangle, s=6 and 6*3*2*1=36, so the area is 6. Nearly
            // collinear points can round this below zero, which is a flat triangle of area 0.
            var insideSquare = semiPerimeter * (semiPerimeter - side0) * (semiPerimeter - side1) *
                               (semiPerimeter - side2);
            Area = Mathf.Sqrt(Mathf.Max(0f, insideSquare));
        }

        public override string ToString()
        {
            return "(" + Points[0] + ", " + Points[1] + ", " + Points[2] + ") " + "A: " + Area + " P: " + Perimeter;
        }
    }
}
