using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// A point of one cloud paired with a point of another.
    /// </summary>
    public struct Correspondence
    {
        public Correspondence(int sourceIndex, int targetIndex)
        {
            SourceIndex = sourceIndex;
            TargetIndex = targetIndex;
        }

        public int SourceIndex { get; set; }

        public int TargetIndex { get; set; }
    }

    /// <summary>
    /// Matching of point clouds.
    /// </summary>
    public static class PointClouds
    {
        private const int MaxIterations = 30;

        /// <summary>
        /// Pairs each source point with the target point nearest to it once the source cloud is moved onto the
        /// target by the rigid transformation that fits them best (iterative closest points, each step the
        /// least-squares rotation and shift of the current pairs).
        /// </summary>
        public static Correspondence[] EstimateCorrespondences(Point3<double>[] source, Point3<double>[] target)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source.Length == 0 || target.Length == 0)
                return new Correspondence[0];
            var search = new NearestPoints(target);
            Point3<double>[] moved = (Point3<double>[])source.Clone();
            int[] nearest = moved.Select(search.Nearest).ToArray();
            for (int iteration = 0; iteration < MaxIterations && source.Length >= 3; iteration++)
            {
                Fit(moved, nearest.Select(i => target[i]).ToArray(), out Matrix r, out Vector<double> t);
                moved = moved.Select(p =>
                {
                    Vector<double> q = r * Vector<double>.Build.Dense(new[] { p.X, p.Y, p.Z }) + t;
                    return new Point3<double>(q[0], q[1], q[2]);
                }).ToArray();
                int[] next = moved.Select(search.Nearest).ToArray();
                bool settled = next.SequenceEqual(nearest);
                nearest = next;
                if (settled)
                    break;
            }
            return nearest.Select((t, i) => new Correspondence(i, t)).ToArray();
        }

        /// <summary>Kabsch: the rotation and shift that carry the points a onto b best.</summary>
        private static void Fit(Point3<double>[] a, Point3<double>[] b, out Matrix r, out Vector<double> t)
        {
            Vector<double> ca = Centre(a), cb = Centre(b);
            Matrix h = Matrix.Build.Dense(3, 3);
            for (int i = 0; i < a.Length; i++)
            {
                Vector<double> p = Vector<double>.Build.Dense(new[] { a[i].X, a[i].Y, a[i].Z }) - ca;
                Vector<double> q = Vector<double>.Build.Dense(new[] { b[i].X, b[i].Y, b[i].Z }) - cb;
                h += p.OuterProduct(q);
            }
            var svd = h.Svd(true);
            Matrix v = svd.VT.Transpose(), u = svd.U;
            Matrix d = Matrix.Build.DenseIdentity(3);
            d[2, 2] = Math.Sign((v * u.Transpose()).Determinant());
            r = v * d * u.Transpose();
            t = cb - r * ca;
        }

        private static Vector<double> Centre(Point3<double>[] points)
        {
            return Vector<double>.Build.Dense(new[] { points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z) });
        }

        /// <summary>Nearest-point search over cubic cells of about the clouds' mean spacing.</summary>
        private sealed class NearestPoints
        {
            private readonly Point3<double>[] _points;
            private readonly Dictionary<(int, int, int), List<int>> _cells = new Dictionary<(int, int, int), List<int>>();
            private readonly double _cell;

            public NearestPoints(Point3<double>[] points)
            {
                _points = points;
                double dx = points.Max(p => p.X) - points.Min(p => p.X), dy = points.Max(p => p.Y) - points.Min(p => p.Y), dz = points.Max(p => p.Z) - points.Min(p => p.Z);
                double extent = Math.Max(dx, Math.Max(dy, dz));
                _cell = extent > 0 ? extent / Math.Max(1, Math.Pow(points.Length, 1.0 / 3)) : 1;
                for (int i = 0; i < points.Length; i++)
                {
                    var key = Key(points[i]);
                    if (!_cells.TryGetValue(key, out List<int> list))
                        _cells[key] = list = new List<int>();
                    list.Add(i);
                }
            }

            private (int, int, int) Key(Point3<double> p)
            {
                return ((int)Math.Floor(p.X / _cell), (int)Math.Floor(p.Y / _cell), (int)Math.Floor(p.Z / _cell));
            }

            /// <summary>
            /// Searches growing shells of cells around the point until no nearer point can lie beyond them; a point
            /// far outside the cloud is compared with every point.
            /// </summary>
            public int Nearest(Point3<double> p)
            {
                var (cx, cy, cz) = Key(p);
                int best = -1;
                double bestDistance = double.MaxValue;
                for (int ring = 0; ring <= 3; ring++)
                {
                    for (int x = cx - ring; x <= cx + ring; x++)
                        for (int y = cy - ring; y <= cy + ring; y++)
                            for (int z = cz - ring; z <= cz + ring; z++)
                            {
                                if (Math.Max(Math.Abs(x - cx), Math.Max(Math.Abs(y - cy), Math.Abs(z - cz))) != ring)
                                    continue;
                                if (_cells.TryGetValue((x, y, z), out List<int> list))
                                    Closer(p, list, ref best, ref bestDistance);
                            }
                    // Every point outside the searched shells is at least ring cells away.
                    if (best >= 0 && bestDistance <= ring * _cell * ring * _cell)
                        return best;
                }
                Closer(p, Enumerable.Range(0, _points.Length), ref best, ref bestDistance);
                return best;
            }

            private void Closer(Point3<double> p, IEnumerable<int> candidates, ref int best, ref double bestDistance)
            {
                foreach (int i in candidates)
                {
                    Point3<double> q = _points[i];
                    double d = (q.X - p.X) * (q.X - p.X) + (q.Y - p.Y) * (q.Y - p.Y) + (q.Z - p.Z) * (q.Z - p.Z);
                    if (d < bestDistance)
                    {
                        bestDistance = d;
                        best = i;
                    }
                }
            }
        }
    }
}
