using System;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Where the correlation carried the neighbourhood of one point: the transformation from the first image to the
    /// other (null where the point is lost) and the standard deviations of the point's position.
    /// </summary>
    public class CorrelatedTransformation
    {
        public CorrelatedTransformation(Transformation2D value, double standardDeviationX, double standardDeviationY)
        {
            Value = value;
            StandardDeviationX = standardDeviationX;
            StandardDeviationY = standardDeviationY;
        }

        public Transformation2D Value { get; }

        public double StandardDeviationX { get; }

        public double StandardDeviationY { get; }

        /// <summary>
        /// The results for points of the first image found at positions of the other: the estimate's
        /// transformation (identity where there is none) moved so that it carries the point to where it was found.
        /// </summary>
        internal static CorrelatedTransformation[] Create(Point2<double>[] points, Transformation2D[] estimates, Point2<float>?[] found, double[] sigmaX, double[] sigmaY)
        {
            return points.Select((p, i) =>
            {
                if (!found[i].HasValue)
                    return new CorrelatedTransformation(null, double.NaN, double.NaN);
                Transformation2D estimate = estimates?[i];
                Point2<double> predicted = estimate == null ? p : estimate * p;
                Transformation2D shift = Transformation2D.CreateTranslation(found[i].Value.X - predicted.X, found[i].Value.Y - predicted.Y);
                return new CorrelatedTransformation(estimate == null ? shift : Multiply(shift, estimate), sigmaX[i], sigmaY[i]);
            }).ToArray();
        }

        private static Transformation2D Multiply(Transformation2D a, Transformation2D b)
        {
            Transformation2D result = Transformation2D.CreateAllZero();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    result.Set(i, j, a.Get(i, 0) * b.Get(0, j) + a.Get(i, 1) * b.Get(1, j) + a.Get(i, 2) * b.Get(2, j));
            return result;
        }
    }

    /// <summary>
    /// Correlation of points of one image in another image, each from its estimated position.
    /// </summary>
    public sealed class Correlator2D : IDisposable
    {
        private readonly Point2<double>[] _points;
        private dic.SubsetCorrelator _engine;

        /// <summary>Templates of the options' size around the points, within the polygons (all the image when null).</summary>
        public Correlator2D(DicImage image, Point2<double>[] points, CorrelationOptions options, Polygons templateBoundaries)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (options == null) throw new ArgumentNullException(nameof(options));
            _points = points ?? throw new ArgumentNullException(nameof(points));
            _engine = dic.SubsetCorrelator.Create(image.Matrix, points.Select(p => new Point2<float>((float)p.X, (float)p.Y)).ToArray(),
                options.TemplateSize.Width, options.TemplateSize.Height, templateBoundaries?.CreateArea());
        }

        /// <summary>
        /// Finds the points in the other image, each searched where its estimate (a transformation of the first
        /// image's point; null for none) puts it.
        /// </summary>
        public CorrelatedTransformation[] Compute(DicImage image, Transformation2D[] estimates, CancellationToken cancellationToken = null)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (_engine == null) throw new ObjectDisposedException(nameof(Correlator2D));
            if (estimates != null && estimates.Length != _points.Length)
                throw new ArgumentException("One estimate is needed for each point.", nameof(estimates));
            var starts = _points.Select((p, i) =>
            {
                Point2<double> q = estimates?[i] == null ? p : estimates[i] * p;
                return (Point2<float>?)new Point2<float>((float)q.X, (float)q.Y);
            }).ToArray();
            Point2<float>?[] found = _engine.Track(image.Matrix, starts, () => cancellationToken != null && cancellationToken.IsCancellationRequested, out double[] sx, out double[] sy);
            return CorrelatedTransformation.Create(_points, estimates, found, sx, sy);
        }

        public void Dispose()
        {
            _engine = null;
        }
    }

    /// <summary>
    /// Correlation of points of a reference image through a sequence of images, each image searched from where the
    /// points were found in the one before.
    /// </summary>
    public sealed class SequenceCorrelator2D : IDisposable
    {
        private readonly Point2<double>[] _points;
        private dic.SubsetCorrelator _engine;

        public SequenceCorrelator2D(DicImage reference, Point2<double>[] points, CorrelationOptions options, Polygons templateBoundaries)
        {
            if (reference == null) throw new ArgumentNullException(nameof(reference));
            if (options == null) throw new ArgumentNullException(nameof(options));
            _points = points ?? throw new ArgumentNullException(nameof(points));
            _engine = dic.SubsetCorrelator.Create(reference.Matrix, points.Select(p => new Point2<float>((float)p.X, (float)p.Y)).ToArray(),
                options.TemplateSize.Width, options.TemplateSize.Height, templateBoundaries?.CreateArea());
        }

        /// <summary>The transformations from the reference to the image; a cancelled step leaves the points not reached lost.</summary>
        public CorrelatedTransformation[] Compute(DicImage image, CancellationToken cancellationToken)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (_engine == null) throw new ObjectDisposedException(nameof(SequenceCorrelator2D));
            Point2<float>?[] found = _engine.Track(image.Matrix, null, () => cancellationToken != null && cancellationToken.IsCancellationRequested, out double[] sx, out double[] sy);
            return CorrelatedTransformation.Create(_points, null, found, sx, sy);
        }

        public void Dispose()
        {
            _engine = null;
        }
    }
}
