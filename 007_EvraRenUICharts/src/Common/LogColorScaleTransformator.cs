/*
 * Converts between a fraction of a color scale and a value on a logarithmic scale. Transform
 * interpolates geometrically between the bounds, and InverseTransform turns a value back into a
 * color index. Non-positive bounds are replaced by small positive constants so the logarithms stay
 * defined.
 */
using System;

namespace EvraRen.UI.Charts.Common
{
    internal class LogColorScaleTransformator : IColorScaleTransformator
    {
        public double Transform(double minimum, double maximum, double fraction)
        {
            if (fraction < 0 || fraction > 1)
                throw new ArgumentException("fraction must be in the range 0 - 1");

            if (minimum > maximum)
                throw new ArgumentException("maximum must be greater than minimum");

            if (minimum <= 0)
                minimum = 0.000001;

            if (maximum <= 0)
                maximum = 0.00001;

            // Computes minimum^(1−fraction)·maximum^fraction; e.g. minimum 1, maximum 100,
            // fraction 0.5 gives 10.
            return Math.Pow(maximum, fraction) * Math.Pow(minimum, 1 - fraction);
        }

        public int InverseTransform(double value, double minimum, double maximum, int colorCount)
        {
            // The range check runs before the bound-order check and also before non-positive
            // bounds are replaced.
            if (value < minimum || value > maximum)
                throw new ArgumentException("Value is not in min-max range.");
            if (minimum > maximum)
                throw new ArgumentException("maximum must be greater than minimum");

            if (colorCount <= 0)
                throw new ArgumentException("colorCount must be greater than 0.");

            if (minimum <= 0)
                minimum = 0.000001;
            if (maximum <= 0)
                maximum = 0.00001;


            // Non-positive values and NaN, which passes the range checks, have no logarithm and
            // return -1.
            if (value <= 0 || double.IsNaN(value))
                return -1;

            var ln = Math.Log(value);
            var a = Math.Log(minimum);
            var b = Math.Log(maximum);
            var segment = 1.0 / colorCount;
            var ratio = (b - ln) / (ln - a) + 1;
            // Example: bounds 1 and 100 with 4 colors: value 10 gives ratio 2 and index 2; a value
            // at the maximum gives ratio 1, i.e. 4, clamped to 3; a value at the minimum makes
            // ratio infinite and gives 0.
            return Math.Max(Math.Min((int)(1d / (ratio * segment)), colorCount - 1), 0);
        }
    }
}
