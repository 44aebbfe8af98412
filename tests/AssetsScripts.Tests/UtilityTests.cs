using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities.Colors;
using Assets.Scripts.Utilities.Geometry;
using UnityEngine;
using Xunit;

namespace AssetsScripts.Tests
{
    public class UtilityTests
    {
        // Coins land at random points of the polygon whose corners the dropper's children give; the
        // corners may make a concave shape.
        [Fact]
        public void RandomPointsOfAConcavePolygonCoverItAndStayInside()
        {
            var corners = new List<Vector2>
            {
                new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2),
                new Vector2(0, 2), new Vector2(0, 0), new Vector2(2, 0)
            };
            var random = new RandomInPolygon(corners);

            Assert.Equal(3f, random.Triangles.Sum(t => t.Area), 3);
            for (int i = 0; i < 500; i++)
            {
                var p = random.RandomPoint();
                Assert.InRange(p.x, -0.001f, 2.001f);
                Assert.InRange(p.y, -0.001f, 2.001f);
                Assert.False(p.x > 1.001f && p.y > 1.001f, "point in the missing corner: " + p);
            }
            // Clockwise corners give the same cover.
            corners.Reverse();
            Assert.Equal(3f, new RandomInPolygon(corners).Triangles.Sum(t => t.Area), 3);
        }

        // Three corners on one line (a straight edge drawn with an extra point) make a flat
        // triangle: it weighs nothing in the pick.
        [Fact]
        public void ANearlyFlatTriangleHasNoArea()
        {
            var flat = new Triangle(new Vector2(0.1f, 0.7f), new Vector2(0.3f, 2.1f), new Vector2(0.7f, 4.9f));
            flat.CalculateGeometry();
            Assert.Equal(0f, flat.Area, 3);
        }

        // A grey has no hue or saturation: it keeps its lightness through HSL and back.
        [Fact]
        public void AGreyKeepsItsLightnessThroughHsl()
        {
            var hsl = ColorMath.RGB2HSL(new Color(0.5f, 0.5f, 0.5f));
            Assert.Equal(new Color(0f, 0f, 0.5f), hsl);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), ColorMath.HSL2RGB(hsl));
        }
    }
}
