using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// How well the speckle pattern around a point suits the correlation, from the grey-value gradients in the
    /// template.
    /// </summary>
    public static class PatternAnalyzer
    {
        /// <summary>
        /// Worst to best. The lower half of the scale goes by two names each (Bad or Poor, Medium or Suspicious),
        /// and so does the step below Perfect (Excellent or WingedButReal).
        /// </summary>
        public enum Quality
        {
            Poor = 0,
            Bad = Poor,
            Suspicious = 1,
            Medium = Suspicious,
            Good = 2,
            Excellent = 3,
            WingedButReal = Excellent,
            Perfect = 4,
        }

        /// <summary>
        /// Root mean square of the weaker of the two gradient directions (grey levels per pixel) over the template
        /// centred on the point: a template with little contrast in one direction cannot be placed along it.
        /// </summary>
        public static Quality EstimateQuality(DicImage image, Point2<double> position, CorrelationOptions options)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (options == null) throw new ArgumentNullException(nameof(options));
            double gradient = WeakerGradient(image.Matrix, position, options.TemplateSize);
            if (gradient < 2)
                return Quality.Poor;
            if (gradient < 5)
                return Quality.Suspicious;
            if (gradient < 10)
                return Quality.Good;
            if (gradient < 20)
                return Quality.Excellent;
            return Quality.Perfect;
        }

        internal static double WeakerGradient(Matrix<byte> image, Point2<double> position, TemplateSize template)
        {
            int x0 = (int)Math.Round(position.X) - template.Width / 2, y0 = (int)Math.Round(position.Y) - template.Height / 2;
            double gxx = 0, gyy = 0;
            int count = 0;
            for (int y = Math.Max(1, y0); y < Math.Min(image.Height - 1, y0 + template.Height); y++)
            {
                for (int x = Math.Max(1, x0); x < Math.Min(image.Width - 1, x0 + template.Width); x++)
                {
                    double gx = (image[x + 1, y] - image[x - 1, y]) / 2.0, gy = (image[x, y + 1] - image[x, y - 1]) / 2.0;
                    gxx += gx * gx;
                    gyy += gy * gy;
                    count++;
                }
            }
            return count == 0 ? 0 : Math.Sqrt(Math.Min(gxx, gyy) / count);
        }
    }
}
