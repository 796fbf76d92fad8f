/*
 * Maps between data values and a color scale in direct proportion. Transform interpolates a value
 * from a 0–1 fraction of the range, and InverseTransform buckets a value into one of colorCount
 * equal slices of the range.
 */
using System;

namespace EvraRen.UI.Charts.Common
{
    internal class LinearColorScaleTransformator : IColorScaleTransformator
    {
        public double Transform(double minimum, double maximum, double fraction)
        {
            if (fraction < 0 || fraction > 1) {
                throw new ArgumentException("fraction must be in the range 0 - 1");
            }

            if (minimum > maximum) {
                throw new ArgumentException("maximum must be greater than minimum");
            }

            // Example: minimum 10, maximum 30, fraction 0.25 gives 15.
            return fraction * (maximum - minimum) + minimum;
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

            // NaN fails every comparison, so it passes the range checks and is reported here as
            // -1, meaning no color.
            if (double.IsNaN(value)) {
                return -1;
            }

            // Example: minimum 0, maximum 10, colorCount 4: value 5 gives 0.5 * 4 = 2; value 10
            // gives 4, which the clamp lowers to 3 so the maximum falls in the last slice.
            return Math.Max(Math.Min((int)(((value - minimum) / (maximum - minimum)) * colorCount), colorCount - 1), 0);
        }
    }
}
