/*
 * Fits y = ax^2 + bx + c through three points. Subtracting the point equations in pairs cancels c
 * and leaves a 2x2 system in a and b, solved by Cramer's rule with Determinant; c then follows
 * from point A. Evaluate gives the height at any x, and the Calculate methods sum distances along
 * the two legs through B.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class ParabolaSolver
    {
        public float CoefA { get; private set; }
        public float CoefB { get; private set; }
        public float CoefC { get; private set; }
        public Vector2 A { get; private set; }
        public Vector2 B { get; private set; }
        public Vector2 C { get; private set; }

        public ParabolaSolver(Vector2 a, Vector2 b, Vector2 c)
        {
            A = a;
            B = b;
            C = c;
            var A1 = (A.x * A.x) - (B.x * B.x);
            var B1 = A.x - B.x;
            var C1 = A.y - B.y;
            var A2 = (B.x * B.x) - (C.x * C.x);
            var B2 = B.x - C.x;
            var C2 = B.y - C.y;

            var det = Determinant(A1, B1, A2, B2);
            var deta = Determinant(C1, B1, C2, B2);
            var detb = Determinant(A1, C1, A2, C2);

            // Through (0,0), (1,1), (2,0): det = -2, deta = 2, detb = -4, giving a = -1, b = 2 and
            // c = 0, so y = -x^2 + 2x. Only a NaN determinant throws; a zero one, as when two
            // points share an x, passes and yields infinite or NaN coefficients.
            if (!float.IsNaN(det))
            {
                CoefA = deta / det;
                CoefB = detb / det;
                var tempA = CoefA * A.x;
                // c = A.y - a*A.x^2 - b*A.x, built in two steps.
                var tempB = A.y - tempA * A.x;
                CoefC = tempB - CoefB * A.x;
            }
            else
            {
                throw new Exception("Invalid input");
            }
        }

        float Determinant(float a, float b, float c, float d)
        {
            return (a * d - b * c);
        }

        public float Evaluate(float x)
        {
            return CoefA * Mathf.Pow(x, 2) + CoefB * x + CoefC;
        }

        public float CalculateDistance()
        {
            // Vertical rise to B plus fall to C.
            return Mathf.Abs(B.y - A.y) + Mathf.Abs(C.y - B.y);
        }

        public float CalculateTime()
        {
            // Horizontal span through B; when B lies between A and C in x this equals the full
            // width.
            return Mathf.Abs(B.x - A.x) + Mathf.Abs(C.x - B.x);
        }

        public override string ToString()
        {
            return CoefA + "x^2 + " + CoefB + "x + " + CoefC;
        }
    }
}
