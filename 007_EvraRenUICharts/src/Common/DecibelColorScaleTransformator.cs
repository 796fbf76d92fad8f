/*
 * Maps between data values and a color scale on a decibel scale measured relative to the maximum.
 * Transform turns a fraction of the range into a dB value at or below 0; InverseTransform turns a
 * data value into a color index from 0 to colorCount - 1.
 */
using System;

namespace EvraRen.UI.Charts.Common
{
    internal class DecibelColorScaleTransformator : IColorScaleTransformator
    {
        public double Transform(double minimum, double maximum, double fraction)
        {
            if (fraction < 0 || fraction > 1) {
                throw new ArgumentException("fraction must be in the range 0 - 1");
            }

            if (minimum > maximum) {
                throw new ArgumentException("maximum must be greater than minimum");
            }

            // Non-positive bounds are replaced with small positive values so Log10 gets a positive
            // ratio instead of returning infinity or NaN.
            if (minimum <= 0) {
                minimum = 0.000001; // Consider -60dB as the lowest allowed value.
            }

            if (maximum <= 0) {
                maximum = 0.00001; // Consider 0dB as the highest value.
            }

            // Example: minimum 0.001, maximum 1, fraction 0.5 gives value 0.5005, and 10 *
            // log10(0.5005) is about -3.0 dB; fraction 1 always gives 0 dB.
            double value = fraction * (maximum - minimum) + minimum;
            return 10 * Math.Log10(value / maximum);
        }

        public int InverseTransform(double value, double minimum, double maximum, int colorCount)
        {
            if (value < minimum || value > maximum) {
                throw new ArgumentException("Value is not in min-max range.");
            }

            if (minimum > maximum) {
                throw new ArgumentException("maximum must be greater than minimum");
            }

            if (colorCount <= 0) {
                throw new ArgumentException("colorCount must be greater than 0.");
            }

            // NaN fails every comparison, so it passes the range checks above and is reported here
            // as -1, meaning no color.
            if (double.IsNaN(value)) {
                return -1;
            }

            if (minimum <= 0) {
                minimum = 0.000001; // Consider -60dB as the lowest allowed value.
            }

            if (maximum <= 0) {
                maximum = 0.00001; // Consider 0dB as the highest value.
            }

            double valueLogarithmic = 10 * Math.Log10(value / maximum);
            double minimumLogarithmic = 10 * Math.Log10(minimum / maximum);
            double maximumLogarithmic = 0;

            // The dB span runs from minimumLogarithmic up to 0. Example: value 0.1, minimum 0.001,
            // maximum 1, colorCount 10 gives -10 dB within -30..0, so (20 / 30) * 10 = 6.67, which
            // truncates to index 6; the result is clamped to 0..colorCount - 1.
            return Math.Max(Math.Min((int)(((valueLogarithmic - minimumLogarithmic) / (maximumLogarithmic - minimumLogarithmic)) * colorCount), colorCount - 1), 0);
        }
    }
}
