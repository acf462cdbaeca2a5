using System;
using System.Drawing;
using System.Linq;

namespace Fennetix.Common.Core
{
    public static class ColorHelper
    {
        /// <summary>
        /// Creates a color from a hsl color description.
        /// </summary>
        /// <param name="alpha">alpha value of the new color [0-255]</param>
        /// <param name="hue">[0-360] degrees</param>
        /// <param name="saturation">[0-1]</param>
        /// <param name="lighting">[0-1]</param>
        /// <returns>the new color</returns>
        public static Color FromHsl(int alpha, float hue, float saturation, float lighting )
        {

                // checks whether the parameters are within the allowed range
                if (0 > alpha || 255 < alpha)
                    throw new ArgumentOutOfRangeException("alpha");
                // Hue 360 is allowed. It is folded to 0 below, so it gives the same color as hue
                // 0.
                if (0f > hue || 360f < hue)
                    throw new ArgumentOutOfRangeException("hue");
                if (0f > saturation || 1f < saturation)
                    throw new ArgumentOutOfRangeException("saturation");
                if (0f > lighting || 1f < lighting)
                    throw new ArgumentOutOfRangeException("lighting");

                // if the saturation is 0, we create a shade of gray
                if (0 == saturation)
                    return Color.FromArgb(alpha, Convert.ToInt32(lighting * 255),
                                                 Convert.ToInt32(lighting * 255),
                                                 Convert.ToInt32(lighting * 255));

                // distinguish between three lightning modes
                float fMax, fMid, fMin;
                // Above 0.5 lightness, the spread between channels narrows toward white. At or
                // below 0.5 it grows from black. For example, L 0.25 and S 1 give max 0.5 and min
                // 0.
                if (0.5 < lighting)
                {
                    // the lightning has a high value
                    fMax = (float)(lighting - (lighting * saturation) + saturation);
                    fMin = (float)(lighting + (lighting * saturation) - saturation);
                }
                else
                {
                    // the lightning has a low value
                    fMax = (float)(lighting + (lighting * saturation));
                    fMin = (float)(lighting - (lighting * saturation));
                }

                // sector represents the current 60 degree sector of the color circle
                int sector = (int)Math.Floor(hue / 60f);

                // if we should be in sector 6 we go back to sector 0
                if (300f <= hue)
                    hue = hue - 360f;

                // we devide the hue to get the relative part of the current sector
                hue /= 60f;
                // we get the complementary part to one
                hue -= 2 * (float)Math.Floor(((sector + 1f) % 6f) / 2f);
                // the middle composition value is changing in this table structure
                // sector 0: increasing middle
                // sector 1: decreasing max
                // sector 2: increasing min
                // sector 3: decreasing middle
                // sector 4: increasing max
                // sector 5: decreasing min
                if (0 == sector % 2)
                    fMid = (hue * (fMax - fMin)) + fMin;
                else
                    fMid = fMin - (hue * (fMax - fMin));


                // we convert this float values to integers from 0 to 255
                int iMax = Convert.ToInt32(fMax * 255);
                int iMid = Convert.ToInt32(fMid * 255);
                int iMin = Convert.ToInt32(fMin * 255);

                // Each case places max, mid and min into R, G and B for its 60° sector. For
                // example, sector 1 (60–120°, yellow to green) has green as the maximum.
                switch (sector)
                {
                    case 1:
                        return Color.FromArgb(alpha, iMid, iMax, iMin);
                    case 2:
                        return Color.FromArgb(alpha, iMin, iMax, iMid);
                    case 3:
                        return Color.FromArgb(alpha, iMin, iMid, iMax);
                    case 4:
                        return Color.FromArgb(alpha, iMid, iMin, iMax);
                    case 5:
                        return Color.FromArgb(alpha, iMax, iMin, iMid);
                    default:
                        return Color.FromArgb(alpha, iMax, iMid, iMin);
                }



        }
    }
}
