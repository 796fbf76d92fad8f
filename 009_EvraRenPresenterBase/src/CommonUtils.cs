/*
 * Builds a palette of packed 32-bit ARGB colors for level-based coloring. GetSimpleColorScheme
 * walks a range of hues at full saturation and value, and Hsva2Argb converts each hue to channel
 * bytes. FloatingToByte scales unit values to 0–255, and CombineChannels packs alpha, red, green
 * and blue into one uint. The result always begins with black and ends with white, and every entry
 * shares the requested alpha.
 */
using System;

namespace EvraRen.Presenter.Base
{
    public static class CommonUtils
    {
        /// <summary>
        /// Create color scheme, starting with black, ending with white
        /// </summary>
        /// <param name="levelCount">N colors between black and white</param>
        /// <param name="alphaValue">Transparency level</param>
        /// <param name="hueRange">Part of color circle used (degrees)</param>
        /// <param name="reverseColors">Reverse colors order</param>
        /// <returns>Collection of color intervals</returns>
        public static uint[] GetSimpleColorScheme(int levelCount, double alphaValue, double hueRange, bool reverseColors)
        {
            if (levelCount < 2)
                throw new ArgumentException("levelCount < 2");
            if (alphaValue < 0 || alphaValue > 1)
                throw new ArgumentException("alphaValue < 0 || alphaValue > 1");
            // The hues span hueRange degrees centred on 120 and descend from the high end; for
            // levelCount 3 and hueRange 240 the start is 240 and the step is -120, giving hues
            // 240, 120 and 0.
            double startHue = 120 + hueRange / 2;
            double hueStep = -hueRange / (levelCount - 1);
            uint alpha = FloatingToByte(alphaValue);
            // Two extra slots hold the black and white ends, so 3 levels yield an array of 5.
            uint[] levels = new uint[levelCount + 2];
            levels[0] = CombineChannels(alpha, 0, 0, 0);
            levels[levels.Length - 1] = CombineChannels(alpha, 255, 255, 255);
            for (int i = 0; i < levelCount; i++)
            {
                uint color = Hsva2Argb(startHue + i * hueStep, 1, 1, alpha);
                // Reversing writes hue i to slot levelCount - i, so with 3 levels the first hue
                // lands at index 3 and the last at index 1, leaving both end colors in place.
                if (reverseColors)
                    levels[levelCount - i] = color;
                else
                    levels[i + 1] = color;
            }
            return levels;
        }

        private static uint Hsva2Argb(double h, double s, double v, uint a)
        {
            int hi = (int)Math.Floor(h / 60);
            double f = h / 60 - hi;
            // Using floor rather than truncation, plus the wrap below, keeps negative hues in
            // range: h = -30 gives hi = -1 and f = 0.5, and hi then becomes 5.
            hi %= 6;
            if (hi < 0)
                hi += 6;
            uint p = FloatingToByte(v * (1 - s));
            uint q = FloatingToByte(v * (1 - f * s));
            uint t = FloatingToByte(v * (1 - (1 - f) * s));
            uint vv = FloatingToByte(v);
            switch (hi)
            {
                case 0: return CombineChannels(a, vv, t, p);
                case 1: return CombineChannels(a, q, vv, p);
                case 2: return CombineChannels(a, p, vv, t);
                case 3: return CombineChannels(a, p, q, vv);
                case 4: return CombineChannels(a, t, p, vv);
                case 5: return CombineChannels(a, vv, p, q);
            }
            throw new InvalidOperationException();
        }

        private static uint FloatingToByte(double val)
        {
            // Scaling by 256 and clamping maps 1.0 to 255 instead of 256, while 0.5 becomes 128.
            uint floor = (uint)Math.Floor(256 * val);
            if (floor == 256)
                floor = 255;
            return floor;
        }

        private static uint CombineChannels(uint a, uint r, uint g, uint b)
        {
            return a << 24 | r << 16 | g << 8 | b;
        }
    }
}
