/*
 * Converts between RGB and HSL, carrying hue, saturation and lightness in 0–1 in a Color's r, g
 * and b. It also desaturates a colour toward its weighted luma. Both conversions return alpha 1.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities.Colors
{
    public static class ColorMath
    {
        public static Color HSL2RGB(Color c)
        {
            float h = c.r;
            float s = c.g;
            float l = c.b;

            float p1 = 0, p2 = 0, r = 0, g = 0, b = 0;

            if (l != 0)
            {
                if (s == 0)
                {
                    r = g = b = l;
                }
                else
                {
                    // Example: h 0, s 1 and l 0.5 give p2 1 and p1 0; the three hue lookups then
                    // give r 1, g 0 and b 0, which is pure red.
                    p2 = l < .5 ? l * (1 + s) : (l + s) - (l * s);

                    p1 = 2 * l - p2;
                    r = GetColorComponent(p1, p2, h + 1f / 3f);
                    g = GetColorComponent(p1, p2, h);
                    b = GetColorComponent(p1, p2, h - 1f / 3f);
                }
            }

            return new Color(r, g, b);
        }

        /// <summary>
        /// Wraps the shifted hue back into 0–1 once, then reads one channel from a piecewise ramp.
        /// The ramp rises from temp1 to temp2 over the first sixth, stays at temp2 up to one half,
        /// falls back to temp1 by two thirds, and stays at temp1 after that.
        /// </summary>
        private static float GetColorComponent(float temp1, float temp2, float temp3)
        {
            if (temp3 < 0)
            {
                temp3 += 1;
            }
            else if (temp3 > 1)
            {
                temp3 -= 1;
            }

            if (temp3 < 1.0 / 6.0)
            {
                return temp1 + (temp2 - temp1) * 6 * temp3;
            }

            if (temp3 < 0.5)
            {
                return temp2;
            }

            if (temp3 < 2.0 / 3.0)
            {
                return temp1 + ((temp2 - temp1) * ((2.0f / 3.0f) - temp3) * 6);
            }

            return temp1;
        }

        //入力：rgb元
        public static Color RGB2HSL(Color rgb)
        {
            float r = rgb.r;
            float g = rgb.g;
            float b = rgb.b;
            float max, min, diff, diffR, diffG, diffB;
            float h = 0f;
            float s = 0f;
            float l = 0f;

            max = Mathf.Max(r, g);
            max = Mathf.Max(max, b);

            //最小値取得
            min = Mathf.Min(r, g);
            min = Mathf.Min(min, b);

            //明度算出
            l = (min + max) / 2.0f;
            //彩度算出
            if (l <= 0)
            {
                // Black has no hue or saturation.
                return Color.black;
            }
            else
            {
                diff = max - min;
                s = diff;
                if (s > 0)
                {
                    // Example: pure red gives max 1, min 0, l 0.5 and s = 1 / (1 + 0) = 1.
                    s /= l <= 0.5f ? max + min : 2.0f - max - min;
                }
                else
                {
                    // A grey has no hue or saturation, only its lightness.
                    return new Color(0f, 0f, l);
                }
            }

            //色相算出
            diffR = (max - r) / diff;
            diffG = (max - g) / diff;
            diffB = (max - b) / diff;

            // Pure red takes this branch with g at min, so h = 5 + diffB = 6, which becomes 1
            // after the division; HSL2RGB reads hue 1 the same as 0.
            if (r == max)
            {
                h = g == min ? 5f + diffB : 1f - diffG;
            }
            else if (g == max)
            {
                h = b == min ? 1f + diffR : 3f - diffB;
            }
            else
            {
                h = r == min ? 3f + diffG : 5f - diffR;
            }

            h = h / 6.0f;

            return new Color(h, s, l);
        }

        public static Color ModifyColor(Color sourceRGB, Color effectHSV)
        {
            Color newColor = sourceRGB;
            // Only the saturation channel of the effect colour is read: 1 leaves the colour
            // unchanged and 0 turns every channel into Y. Example: red at saturation 0.5 gives Y
            // 0.3 and (0.65, 0.15, 0.15), with the source alpha kept.
            float mod = 1 - effectHSV.g; //saturation
            //LuminosityをIntensityとして計算する
            float Y = 0.3f * newColor.r + 0.6f * newColor.g + 0.1f * newColor.b;
            newColor.r = newColor.r + mod * (Y - newColor.r);
            newColor.g = newColor.g + mod * (Y - newColor.g);
            newColor.b = newColor.b + mod * (Y - newColor.b);
            return newColor;
        }
    }
}
