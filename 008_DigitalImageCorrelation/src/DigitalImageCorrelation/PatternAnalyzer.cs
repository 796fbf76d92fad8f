using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Rates how well the speckle pattern under a template can be correlated.
    /// </summary>
    public static class PatternAnalyzer
    {
        /// <summary>
        /// Ratings from worst to best; Poor and Suspicious are the names the overlays give to Bad and
        /// Medium.
        /// </summary>
        public enum Quality
        {
            Bad,
            Poor = Bad,
            Medium,
            Suspicious = Medium,
            Good,
            Excellent,
            Perfect,
            WingedButReal,
        }

        /// <summary>
        /// Mean squared intensity gradient over the template centred on the position (the sum of
        /// square of subset intensity gradients per pixel): a flat or blurred template gives little
        /// gradient and correlates badly. Null when the template does not fit in the image.
        /// </summary>
        public static Quality? EstimateQuality(DicImage image, Point2<double> position, CorrelationOptions options)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (options == null) throw new ArgumentNullException(nameof(options));
            var pixels = image.Matrix;
            int halfWidth = options.TemplateSize.Width / 2, halfHeight = options.TemplateSize.Height / 2;
            int cx = (int)Math.Round(position.X), cy = (int)Math.Round(position.Y);
            if (cx - halfWidth < 1 || cy - halfHeight < 1 || cx + halfWidth >= pixels.Width - 1 || cy + halfHeight >= pixels.Height - 1)
                return null;

            double sum = 0;
            for (int y = cy - halfHeight; y <= cy + halfHeight; y++)
            {
                for (int x = cx - halfWidth; x <= cx + halfWidth; x++)
                {
                    double gx = (pixels[x + 1, y] - pixels[x - 1, y]) / 2.0, gy = (pixels[x, y + 1] - pixels[x, y - 1]) / 2.0;
                    sum += gx * gx + gy * gy;
                }
            }
            double meanSquaredGradient = sum / ((2 * halfWidth + 1) * (2 * halfHeight + 1));
            return meanSquaredGradient < 4 ? Quality.Bad
                : meanSquaredGradient < 25 ? Quality.Medium
                : meanSquaredGradient < 100 ? Quality.Good
                : Quality.Perfect;
        }
    }
}
