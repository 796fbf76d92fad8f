using System;
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Layout of the grid points: rows of a square lattice, or rows shifted by half a step that make
    /// equilateral triangles.
    /// </summary>
    public enum MeshType
    {
        Orthogonal,
        Equilateral
    }

    /// <summary>
    /// Grid points of a correlated area and the triangles between them.
    /// </summary>
    public static class MeshGeneration
    {
        /// <summary>
        /// Lattice points gridDensity pixels apart over the area, at whole pixels. With clipToBoundaries the templates
        /// are clipped at the boundary, so only points inside are taken; without it, points up to half
        /// a step outside are taken too, so that their templates cover the area up to its boundary.
        /// </summary>
        public static Point2<int>[] GenerateGrid(Polygons polygons, uint gridDensity, bool clipToBoundaries, MeshType meshType)
        {
            if (polygons == null) throw new ArgumentNullException(nameof(polygons));
            if (gridDensity == 0) throw new ArgumentOutOfRangeException(nameof(gridDensity));
            var vertices = polygons.Included.SelectMany(p => p).ToArray();
            if (vertices.Length == 0) return new Point2<int>[0];

            var inside = dic.IScenePointTracker.CreateArea(polygons.Included, polygons.Excluded);
            double step = gridDensity;
            double rowStep = meshType == MeshType.Equilateral ? step * Math.Sqrt(3) / 2 : step;
            double margin = clipToBoundaries ? 0 : step / 2;
            double minX = vertices.Min(v => v.X) - margin, maxX = vertices.Max(v => v.X) + margin;
            double minY = vertices.Min(v => v.Y) - margin, maxY = vertices.Max(v => v.Y) + margin;

            var points = new List<Point2<int>>();
            for (int row = 0; minY + row * rowStep <= maxY; row++)
            {
                double y = minY + row * rowStep;
                double shift = meshType == MeshType.Equilateral && row % 2 == 1 ? step / 2 : 0;
                for (double x = minX + shift; x <= maxX; x += step)
                {
                    if (inside(x, y) || margin > 0 && Near(inside, x, y, margin))
                        points.Add(new Point2<int>((int)Math.Round(x), (int)Math.Round(y)));
                }
            }
            return points.ToArray();
        }

        /// <summary>
        /// Delaunay triangles of the points (indices into meshPoints). A triangle is kept when no side
        /// is longer than maxAllowedSide (0: any length) and at least minAllowedRatioForSharedArea of
        /// it lies in the template polygons.
        /// </summary>
        public static Vector3<int>[] ComputeTriangles(Point2<int>[] meshPoints, Polygons templatePolygons,
            double maxAllowedSide = 0, double minAllowedRatioForSharedArea = 0.5)
        {
            if (meshPoints == null) throw new ArgumentNullException(nameof(meshPoints));
            Func<double, double, bool> inside = templatePolygons == null ? (x, y) => true : dic.IScenePointTracker.CreateArea(templatePolygons.Included, templatePolygons.Excluded);
            return Delaunay(meshPoints.Select(p => new Point2<double>(p.X, p.Y)).ToArray())
                .Where(t => maxAllowedSide <= 0 || Sides(meshPoints, t).All(side => side <= maxAllowedSide))
                .Where(t => SharedArea(meshPoints, t, inside) >= minAllowedRatioForSharedArea)
                .ToArray();
        }

        private static bool Near(Func<double, double, bool> inside, double x, double y, double distance)
        {
            for (int i = 0; i < 8; i++)
            {
                double angle = i * Math.PI / 4;
                if (inside(x + distance * Math.Cos(angle), y + distance * Math.Sin(angle))) return true;
            }
            return false;
        }

        private static IEnumerable<double> Sides(Point2<int>[] p, Vector3<int> t)
        {
            yield return Distance(p[t.X], p[t.Y]);
            yield return Distance(p[t.Y], p[t.Z]);
            yield return Distance(p[t.Z], p[t.X]);
        }

        private static double Distance(Point2<int> a, Point2<int> b) => Math.Sqrt((double)(a.X - b.X) * (a.X - b.X) + (double)(a.Y - b.Y) * (a.Y - b.Y));

        /// <summary>Share of the triangle's area inside the polygons, from 10 sample points (barycentric grid).</summary>
        private static double SharedArea(Point2<int>[] p, Vector3<int> t, Func<double, double, bool> inside)
        {
            int hits = 0, samples = 0;
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 0; i + j <= 3; j++)
                {
                    double a = (i + 1.0 / 3) / 4.333, b = (j + 1.0 / 3) / 4.333, c = 1 - a - b;
                    samples++;
                    if (inside(a * p[t.X].X + b * p[t.Y].X + c * p[t.Z].X, a * p[t.X].Y + b * p[t.Y].Y + c * p[t.Z].Y)) hits++;
                }
            }
            return (double)hits / samples;
        }

        /// <summary>
        /// Bowyer-Watson: each point in turn replaces the triangles whose circumcircle holds it by a fan
        /// from the hole's border to the point. Triangles are counter-clockwise.
        /// </summary>
        internal static Vector3<int>[] Delaunay(Point2<double>[] points)
        {
            int n = points.Length;
            if (n < 3) return new Vector3<int>[0];
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            double size = Math.Max(maxX - minX, maxY - minY) + 1, cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            var all = points.Concat(new[]
            {
                new Point2<double>(cx - 20 * size, cy - 20 * size), new Point2<double>(cx + 20 * size, cy - 20 * size), new Point2<double>(cx, cy + 20 * size)
            }).ToArray();
            var triangles = new List<int[]> { new[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                var bad = triangles.Where(t => InCircumcircle(all, t, all[i])).ToList();
                var edges = bad.SelectMany(t => new[] { (t[0], t[1]), (t[1], t[2]), (t[2], t[0]) }).ToList();
                var border = edges.Where(e => !edges.Contains((e.Item2, e.Item1))).ToList();
                triangles.RemoveAll(bad.Contains);
                triangles.AddRange(border.Select(e => new[] { e.Item1, e.Item2, i }));
            }
            return triangles.Where(t => t.All(v => v < n)).Select(t => new Vector3<int>(t[0], t[1], t[2])).ToArray();
        }

        private static bool InCircumcircle(Point2<double>[] p, int[] t, Point2<double> d)
        {
            Point2<double> a = p[t[0]], b = p[t[1]], c = p[t[2]];
            double ax = a.X - d.X, ay = a.Y - d.Y, bx = b.X - d.X, by = b.Y - d.Y, cx = c.X - d.X, cy = c.Y - d.Y;
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            double orientation = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            return orientation > 0 ? det > 0 : det < 0;
        }
    }

    /// <summary>
    /// Removes slivers at the border of a triangle mesh.
    /// </summary>
    public static class TriangleFiltering
    {
        /// <summary>
        /// Drops the triangles that have a side shared with no other triangle and an angle smaller
        /// than minAllowedAngle (radians).
        /// </summary>
        public static Vector3<int>[] RemoveSharpBorderTriangles(Vector3<int>[] triangles, Point2<float>[] meshPoints, float minAllowedAngle)
        {
            if (triangles == null) throw new ArgumentNullException(nameof(triangles));
            var edgeCount = new Dictionary<(int, int), int>();
            foreach (var edge in triangles.SelectMany(Edges))
                edgeCount[edge] = edgeCount.TryGetValue(edge, out int count) ? count + 1 : 1;
            return triangles.Where(t => Edges(t).All(e => edgeCount[e] > 1) || SmallestAngle(t, meshPoints) >= minAllowedAngle).ToArray();
        }

        private static IEnumerable<(int, int)> Edges(Vector3<int> t)
        {
            yield return (Math.Min(t.X, t.Y), Math.Max(t.X, t.Y));
            yield return (Math.Min(t.Y, t.Z), Math.Max(t.Y, t.Z));
            yield return (Math.Min(t.Z, t.X), Math.Max(t.Z, t.X));
        }

        private static double SmallestAngle(Vector3<int> t, Point2<float>[] p)
        {
            return Math.Min(Angle(p[t.X], p[t.Y], p[t.Z]), Math.Min(Angle(p[t.Y], p[t.Z], p[t.X]), Angle(p[t.Z], p[t.X], p[t.Y])));
        }

        /// <summary>Angle at vertex a.</summary>
        private static double Angle(Point2<float> a, Point2<float> b, Point2<float> c)
        {
            double ux = b.X - a.X, uy = b.Y - a.Y, vx = c.X - a.X, vy = c.Y - a.Y;
            return Math.Abs(Math.Atan2(ux * vy - uy * vx, ux * vx + uy * vy));
        }
    }
}
