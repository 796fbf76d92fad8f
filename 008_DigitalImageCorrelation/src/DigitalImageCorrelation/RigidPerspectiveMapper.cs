using System;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Removes the motion of a rigid body from image points: the transformation that carries the body's moved
    /// points back onto its reference points (a shift for one point, a similarity for two, an affine map for
    /// three, a perspective map for four and more).
    /// </summary>
    public sealed class RigidPerspectiveMapper : IDisposable
    {
        private Point2<double>[] _reference;

        /// <summary>The last transformation calculated; null before the first or when the points gave none.</summary>
        public Transformation2D TransformMatrix { get; private set; }

        public void SetReferencePoints(Point2<double>[] referencePoints)
        {
            _reference = referencePoints ?? throw new ArgumentNullException(nameof(referencePoints));
            TransformMatrix = null;
        }

        /// <summary>The body's points now, one per reference point; those not valid take no part.</summary>
        public void SetTransformedPointsAndCalculate(Point2<double>[] points, bool[] valid)
        {
            if (_reference == null) throw new InvalidOperationException("The reference points are not set.");
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (valid == null) throw new ArgumentNullException(nameof(valid));
            if (points.Length != _reference.Length || valid.Length != _reference.Length)
                throw new ArgumentException("One point and one flag are needed for each reference point.");
            int[] used = Enumerable.Range(0, points.Length).Where(i => valid[i]).ToArray();
            TransformMatrix = null;
            if (used.Length == 0)
                return;
            dic.PointMapper2D fit = dic.PointMapper2D.Create(
                used.Select(i => new Point2<float>((float)points[i].X, (float)points[i].Y)).ToArray(),
                used.Select(i => _reference[i]).ToArray());
            double[,] m = fit.ToScene;
            Transformation2D t = Transformation2D.CreateAllZero();
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    t.Set(r, c, m[r, c]);
            TransformMatrix = t;
        }

        /// <summary>The points with the body's motion removed.</summary>
        public Point2<double>[] MapPoints(Point2<double>[] points)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (TransformMatrix == null) throw new InvalidOperationException("No transformation has been calculated.");
            return points.Select(p => TransformMatrix * p).ToArray();
        }

        public void Dispose()
        {
            _reference = null;
        }
    }

    /// <summary>
    /// Choice of the correlation template.
    /// </summary>
    public static class CorrelationTools
    {
        private const int SmallestTemplate = 11, LargestTemplate = 101;

        /// <summary>
        /// The smallest square template (odd side, from 11 to 101 pixels) around the point whose pattern the
        /// pattern analyzer rates Good or better; null when none is, or the point is outside the image.
        /// </summary>
        public static int? FindOptimalTemplateSize(DicImage image, Point2<int> point, CorrelationOptions options)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (options == null) throw new ArgumentNullException(nameof(options));
            Matrix<byte> m = image.Matrix;
            if (point.X < 0 || point.Y < 0 || point.X >= m.Width || point.Y >= m.Height)
                return null;
            for (int size = SmallestTemplate; size <= LargestTemplate; size += 2)
            {
                var candidate = new CorrelationOptions { TemplateSize = new TemplateSize(size, size) };
                if (PatternAnalyzer.EstimateQuality(image, new Point2<double>(point.X, point.Y), candidate) >= PatternAnalyzer.Quality.Good)
                    return size;
            }
            return null;
        }
    }

    /// <summary>
    /// The correlation engine itself.
    /// </summary>
    public static class DigitalImageCorrelation
    {
        /// <summary>The engine's version (that of this assembly).</summary>
        public static Version GetVersion()
        {
            return typeof(DigitalImageCorrelation).Assembly.GetName().Version;
        }
    }
}
