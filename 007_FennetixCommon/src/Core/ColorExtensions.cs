namespace Fennetix.Common.Core
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Make a color this percent lighter.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="percent">0.5 would make the result 50% lighter in HLS (larger lightness in HSL)</param>
        /// <returns></returns>
        public static System.Drawing.Color Lighten(this System.Drawing.Color color, float percent)
        {
            // GetBrightness is the HSL lightness, from 0 to 1, so the change is relative. For
            // example, 0.4 with percent 0.5 becomes 0.6.
            var brightness = color.GetBrightness();
            brightness += (brightness * percent);
            // The result is clamped to the range FromHsl accepts. A result of zero or below
            // becomes 0.1 rather than 0.
            if (brightness > 1)
                brightness = 1;
            else if (brightness <= 0)
                brightness = 0.1f;
            return ColorHelper.FromHsl(color.A, color.GetHue(), color.GetSaturation(), brightness);
        }
        /// <summary>
        /// Make a color this percent darker.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="percent">0.5 would make the result 50% darker in HLS (smaller lightness in HSL)</param>
        /// <returns></returns>
        public static System.Drawing.Color Darken(this System.Drawing.Color color, float percent)
        {
            var brightness = color.GetBrightness();
            // For example, 0.4 with percent 0.5 becomes 0.2. A percent above 1 would go negative,
            // which is then clamped to 0.
            brightness -= (brightness * percent);
            if (brightness > 1)
                brightness = 1;
            else if (brightness <= 0)
                brightness = 0;
            return ColorHelper.FromHsl(color.A, color.GetHue(), color.GetSaturation(), brightness);
        }

    }
}
