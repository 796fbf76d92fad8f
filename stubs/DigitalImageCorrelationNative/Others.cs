// Stand-in for the native correlation engine (not available): the crack detectors, width detector and point
// searcher that the wrappers hold. The deep-learning crack detector needs a trained model that cannot be had
// here: it reports no crack.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    public unsafe struct ICrackDetector
    {
        public bool StrictGrowDirection;

        /// <summary>A detector without its trained model.</summary>
        public static ICrackDetector* CreateDeepLearning(bool strictGrowDirection)
        {
            ICrackDetector* native = NativeHeap.New<ICrackDetector>();
            native->StrictGrowDirection = strictGrowDirection;
            return native;
        }

        /// <summary>The crack tip in the image; without the model no crack is ever reported.</summary>
        public Point2<float>? Detect(Matrix<byte> image)
        {
            return null;
        }
    }

    /// <summary>
    /// Crack tip from a strain field: the crack runs from its initial tip along its direction as far as the points
    /// near that line (within one and a half grid spacings) keep a strain of at least the threshold, without a gap
    /// of more than two spacings.
    /// </summary>
    public unsafe struct ICrackEstimator
    {
        public double Threshold;
        public double TipX, TipY, DirectionX, DirectionY;

        public static ICrackEstimator* Create(Point2<double> tip, Point2<double> direction, double threshold)
        {
            double length = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            if (length == 0)
                throw new ArgumentException("The crack needs a direction.", nameof(direction));
            ICrackEstimator* native = NativeHeap.New<ICrackEstimator>();
            native->Threshold = threshold;
            native->TipX = tip.X;
            native->TipY = tip.Y;
            native->DirectionX = direction.X / length;
            native->DirectionY = direction.Y / length;
            return native;
        }

        /// <summary>The tip now; the initial tip while the strain ahead stays below the threshold; null without valid points.</summary>
        public Point2<double>? Estimate(Point2<float>?[] points, double[] strains)
        {
            var valid = Enumerable.Range(0, points.Length).Where(i => points[i].HasValue).ToArray();
            if (valid.Length == 0)
                return null;
            double spacing = valid.Length < 2 ? 1 : valid
                .Select(i => valid.Where(j => j != i).Min(j => Distance(points[i].Value, points[j].Value)))
                .OrderBy(d => d)
                .ElementAt(valid.Length / 2);
            double tipX = TipX, tipY = TipY, dx = DirectionX, dy = DirectionY, threshold = Threshold;
            var along = valid
                .Where(i => strains[i] >= threshold)
                .Select(i => new { s = (points[i].Value.X - tipX) * dx + (points[i].Value.Y - tipY) * dy, q = Math.Abs((points[i].Value.X - tipX) * dy - (points[i].Value.Y - tipY) * dx) })
                .Where(e => e.s >= -spacing && e.q <= 1.5 * spacing)
                .Select(e => e.s)
                .OrderBy(e => e);
            double reach = 0;
            foreach (double s in along)
            {
                if (s - reach > 2 * spacing)
                    break;
                reach = Math.Max(reach, s);
            }
            return new Point2<double>(tipX + reach * dx, tipY + reach * dy);
        }

        private static double Distance(Point2<float> a, Point2<float> b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }

    /// <summary>
    /// Length and direction of a growing crack: its length from the notch to the latest end, and the direction of
    /// its last part (from the earlier end at least the measurement distance behind the latest).
    /// </summary>
    public unsafe struct ICrackAnalyzer
    {
        public double AngleMeasurementDistance;
        public double MaxLength;
        private IntPtr m_ends;

        public static ICrackAnalyzer* Create(Point2<float> start, Point2<float> end, double angleMeasurementDistance)
        {
            ICrackAnalyzer* native = NativeHeap.New<ICrackAnalyzer>();
            native->AngleMeasurementDistance = angleMeasurementDistance;
            native->m_ends = NativeHeap.Hold(new List<Point2<float>> { start, end });
            native->MaxLength = Length(start, end);
            return native;
        }

        private List<Point2<float>> Ends => NativeHeap.Get<List<Point2<float>>>(m_ends);

        public double ActualizeCrackEnd(Point2<float> end)
        {
            List<Point2<float>> ends = Ends;
            ends.Add(end);
            double length = Length(ends[0], end);
            MaxLength = Math.Max(MaxLength, length);
            return length;
        }

        public double GetAngle()
        {
            List<Point2<float>> ends = Ends;
            Point2<float> last = ends[ends.Count - 1];
            Point2<float> from = ends[0];
            for (int i = ends.Count - 2; i >= 0; i--)
            {
                from = ends[i];
                if (Length(from, last) >= AngleMeasurementDistance)
                    break;
            }
            return Math.Atan2(last.Y - from.Y, last.X - from.X);
        }

        public void Release()
        {
            NativeHeap.Release(ref m_ends);
        }

        private static double Length(Point2<float> a, Point2<float> b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }

    /// <summary>
    /// Width of a specimen at its reference sections (each a line from edge to edge): in a new image each section
    /// is searched across the specimen, through where the current axis line meets it (or where it was, without the
    /// anchor), as the two outermost edges on either side of its middle.
    /// </summary>
    public unsafe struct WidthDetector
    {
        public int Lines;
        private IntPtr m_sections;

        public static WidthDetector* Create(Point2<double>[] starts, Point2<double>[] ends, bool useAnchor, int stripWidth)
        {
            WidthDetector* native = NativeHeap.New<WidthDetector>();
            native->Lines = starts.Length;
            native->m_sections = NativeHeap.Hold(new WidthSections(starts, ends, useAnchor, Math.Max(1, stripWidth)));
            return native;
        }

        /// <summary>Each section's two edges, or null where they are not found; sections not reached before a cancellation are null.</summary>
        public Point2<double>[][] Detect(Matrix<byte> image, Point2<double> lineStart, Point2<double> lineEnd, Func<bool> cancelled)
        {
            WidthSections sections = NativeHeap.Get<WidthSections>(m_sections);
            var result = new Point2<double>[Lines][];
            for (int i = 0; i < Lines; i++)
            {
                if (cancelled != null && cancelled())
                    break;
                result[i] = sections.Detect(i, image, lineStart, lineEnd);
            }
            return result;
        }

        public void Release()
        {
            NativeHeap.Release(ref m_sections);
        }
    }

    internal sealed class WidthSections
    {
        private readonly Point2<double>[] _starts, _ends;
        private readonly bool _useAnchor;
        private readonly int _strip;

        public WidthSections(Point2<double>[] starts, Point2<double>[] ends, bool useAnchor, int strip)
        {
            _starts = starts;
            _ends = ends;
            _useAnchor = useAnchor;
            _strip = strip;
        }

        public Point2<double>[] Detect(int i, Matrix<byte> image, Point2<double> lineStart, Point2<double> lineEnd)
        {
            double sx = _starts[i].X, sy = _starts[i].Y, ex = _ends[i].X, ey = _ends[i].Y;
            double length = Math.Sqrt((ex - sx) * (ex - sx) + (ey - sy) * (ey - sy));
            if (length < 1)
                return null;
            double ux = (ex - sx) / length, uy = (ey - sy) / length;
            double cx = (sx + ex) / 2, cy = (sy + ey) / 2;
            if (_useAnchor)
            {
                // Where the section's line crosses the axis line through lineStart and lineEnd.
                double ax = lineEnd.X - lineStart.X, ay = lineEnd.Y - lineStart.Y, den = ux * ay - uy * ax;
                if (Math.Abs(den) > 1e-9)
                {
                    double t = ((lineStart.X - cx) * ay - (lineStart.Y - cy) * ax) / den;
                    cx += t * ux;
                    cy += t * uy;
                }
            }
            // Out from the middle to one and a half times the reference half-width on each side.
            double reach = 0.75 * length + 5;
            Point2<float>[] before = EdgeSearch.Find(image, cx, cy, cx - reach * ux, cy - reach * uy, _strip);
            Point2<float>[] after = EdgeSearch.Find(image, cx, cy, cx + reach * ux, cy + reach * uy, _strip);
            if (before.Length == 0 || after.Length == 0)
                return null;
            Point2<float> a = before[before.Length - 1], b = after[after.Length - 1];
            return new[] { new Point2<double>(a.X, a.Y), new Point2<double>(b.X, b.Y) };
        }
    }

    public struct WidthDetectorOptions
    {
        public bool UseAnchorPointToGetPerpendicularLocation;
    }

    /// <summary>Nearest-neighbour search over a fixed set of points.</summary>
    public unsafe struct PointSearcher
    {
        private IntPtr m_points;

        public static PointSearcher* Create(IList<Point2<float>> points)
        {
            PointSearcher* native = NativeHeap.New<PointSearcher>();
            native->m_points = NativeHeap.Hold(points.ToArray());
            return native;
        }

        public Point2<float>[] Points => NativeHeap.Get<Point2<float>[]>(m_points);

        /// <summary>Indices of the k points nearest to the point, nearest first.</summary>
        public int[] Knn(Point2<float> point, int k)
        {
            return Points
                .Select((p, i) => new { i, d = (p.X - point.X) * (p.X - point.X) + (p.Y - point.Y) * (p.Y - point.Y) })
                .OrderBy(e => e.d)
                .Take(k)
                .Select(e => e.i)
                .ToArray();
        }

        public void Dispose()
        {
            NativeHeap.Release(ref m_points);
        }
    }
}
