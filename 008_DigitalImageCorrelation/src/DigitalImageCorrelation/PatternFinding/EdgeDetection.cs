using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Grey-value edges along a line of an image.
    /// </summary>
    public static class EdgeDetection
    {
        /// <summary>The edges from start towards end, nearest to the start first.</summary>
        public static Point2<float>[] Detect(Matrix<byte> image, Point2<float> start, Point2<float> end)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            return dic.EdgeSearch.Find(image, start.X, start.Y, end.X, end.Y, 1);
        }

        /// <summary>
        /// As Detect, on the profile averaged over paeSize pixels across the line, which steadies the sub-pixel
        /// positions on noisy or textured images.
        /// </summary>
        public static Point2<float>[] DetectByPae(Matrix<byte> image, Point2<float> start, Point2<float> end, int paeSize)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            return dic.EdgeSearch.Find(image, start.X, start.Y, end.X, end.Y, Math.Max(1, paeSize));
        }
    }
}
