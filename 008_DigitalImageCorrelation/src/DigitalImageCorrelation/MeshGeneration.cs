/*
 * Builds a correlation mesh in two stages. GenerateGrid lays grid points over the included
 * polygons' bounding box and keeps those that pass the area test. ComputeTriangles then
 * triangulates such points with a Bowyer-Watson Delaunay routine and drops triangles that are too
 * long or lie mostly outside the template polygons. TriangleFiltering works afterwards on a
 * triangle list, stripping sharp triangles from the mesh border pass after pass until a pass
 * removes none. Triangles are index triples into the point array they were built from, so they
 * only mean something alongside that array in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Points of a correlation mesh inside an area, and their triangles.
    /// </summary>
    public static class MeshGeneration
    {
        /// <summary>
        /// Mesh points density pixels apart, row after row from the top left of the included polygons' bounds:
        /// a square grid, or rows density·√3/2 apart with every other row shifted by half a step. With
        /// clipToBoundaries a point is kept only when the whole square of its step around it lies in the area.
        /// </summary>
        public static IEnumerable<Point2<int>> GenerateGrid(Polygons polygons, uint density, bool clipToBoundaries, MeshType meshType)
        {
            // Because this is an iterator, the check runs when enumeration starts, not at the call
            // itself.
            if (polygons == null) throw new ArgumentNullException(nameof(polygons));
            var vertices = polygons.Included.SelectMany(p => p).ToArray();
            // A zero density would also keep the column loop from ever advancing, so it ends the
            // sequence here.
            if (vertices.Length == 0 || density == 0)
                yield break;

            Func<double, double, bool> inside = polygons.CreateArea();
            int step = (int)density;
            int minX = vertices.Min(p => p.X), maxX = vertices.Max(p => p.X);
            int minY = vertices.Min(p => p.Y), maxY = vertices.Max(p => p.Y);
            // Rows step·√3/2 apart, with odd rows shifted, put neighbouring points of adjacent
            // rows one step apart; density 10 gives rows at offsets 0, 9, 17, 26 (8.66, 17.32 and
            // 25.98 rounded).
            double rowStep = meshType == MeshType.Equilateral ? step * Math.Sqrt(3) / 2 : step;
            double half = step / 2.0;
            for (int row = 0; ; row++)
            {
                // Each row's offset is rounded from row·rowStep, so rounding errors do not build
                // up from row to row.
                int y = minY + (int)Math.Round(row * rowStep);
                if (y > maxY)
                    yield break;
                // Math.Round rounds halves to even: density 10 shifts odd rows by 5, density 7 by
                // 4 (3.5), and density 5 by 2 (2.5).
                int shift = meshType == MeshType.Equilateral && row % 2 == 1 ? (int)Math.Round(half) : 0;
                for (int x = minX + shift; x <= maxX; x += step)
                {
                    // With clipping, only the four corners of the step-sized square are tested;
                    // for density 10 and point (50,50) they are (45,45), (55,45), (45,55) and
                    // (55,55).
                    bool keep = clipToBoundaries
                        ? inside(x - half, y - half) && inside(x + half, y - half) && inside(x - half, y + half) && inside(x + half, y + half)
                        : inside(x, y);
                    if (keep)
                        yield return new Point2<int>(x, y);
                }
            }
        }

        /// <summary>
        /// Delaunay triangles of the mesh points (index triples), without those whose longest side exceeds
        /// maxAllowedSide or of which less than minAllowedRatioForSharedArea of the area lies in the polygons.
        /// </summary>
        public static Vector3<int>[] ComputeTriangles(Point2<int>[] meshPoints, Polygons templatePolygons,
            double maxAllowedSide = double.MaxValue, double minAllowedRatioForSharedArea = 0.5)
        {
            if (meshPoints == null) throw new ArgumentNullException(nameof(meshPoints));
            if (templatePolygons == null) throw new ArgumentNullException(nameof(templatePolygons));
            Func<double, double, bool> inside = templatePolygons.CreateArea();
            // The conversion keeps the order, so the indices Delaunay returns are indices into
            // meshPoints.
            var points = meshPoints.Select(p => new Point2<double>(p.X, p.Y)).ToArray();
            // The side filter runs first, and by default it keeps every triangle; the default
            // ratio of 0.5 needs 11 of the 21 samples inside.
            return Delaunay(points)
                .Where(t => LongestSide(points, t) <= maxAllowedSide)
                .Where(t => SharedArea(points, t, inside) >= minAllowedRatioForSharedArea)
                .ToArray();
        }

        private static double LongestSide(Point2<double>[] p, Vector3<int> t)
        {
            return Math.Max(Distance(p[t.X], p[t.Y]), Math.Max(Distance(p[t.Y], p[t.Z]), Distance(p[t.Z], p[t.X])));
        }

        internal static double Distance(Point2<double> a, Point2<double> b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>Share of the triangle in the area, from a regular sampling of barycentric points.</summary>
        private static double SharedArea(Point2<double>[] p, Vector3<int> t, Func<double, double, bool> inside)
        {
            // With n = 6, the two loops visit 6+5+4+3+2+1 = 21 samples, so total is never zero.
            const int n = 6;
            int total = 0, shared = 0;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; i + j < n; j++)
                {
                    // Since i+j ≤ 5, a+b is at most 0.944 and c at least 0.056, so every sample
                    // lies strictly inside the triangle; i = j = 0 gives a = b = 1/18 and c = 8/9.
                    double a = (i + 1.0 / 3) / n, b = (j + 1.0 / 3) / n, c = 1 - a - b;
                    double x = a * p[t.X].X + b * p[t.Y].X + c * p[t.Z].X;
                    double y = a * p[t.X].Y + b * p[t.Y].Y + c * p[t.Z].Y;
                    total++;
                    if (inside(x, y))
                        shared++;
                }
            }
            return (double)shared / total;
        }

        /// <summary>Bowyer-Watson triangulation; the triangles are counter-clockwise in image coordinates' sense of the points given.</summary>
        internal static List<Vector3<int>> Delaunay(Point2<double>[] points)
        {
            var result = new List<Vector3<int>>();
            int n = points.Length;
            // Fewer than three points cannot form a triangle, so the result is an empty list.
            if (n < 3)
                return result;
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            // The +1 keeps the enclosing triangle from collapsing when all the points coincide.
            double size = Math.Max(maxX - minX, maxY - minY) + 1, cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            // The three extra vertices at indices n to n+2 form a triangle 20 sizes out that
            // encloses every input point.
            var all = points.Concat(new[]
            {
                new Point2<double>(cx - 20 * size, cy - 20 * size),
                new Point2<double>(cx + 20 * size, cy - 20 * size),
                new Point2<double>(cx, cy + 20 * size),
            }).ToArray();
            var triangles = new List<int[]> { new[] { n, n + 1, n + 2 } };
            var seen = new HashSet<long>();
            for (int i = 0; i < n; i++)
            {
                // Points already inserted at the same place add nothing.
                long key = ((long)Math.Round(points[i].X * 1000) << 32) ^ (long)Math.Round(points[i].Y * 1000);
                if (!seen.Add(key))
                    continue;
                // The new point's cavity is made of the triangles whose circumcircle holds it;
                // all[i] is points[i] for every i below n.
                var bad = triangles.Where(t => InCircumcircle(all, t, all[i])).ToList();
                var edges = new List<Tuple<int, int>>();
                foreach (int[] t in bad)
                {
                    for (int e = 0; e < 3; e++)
                    {
                        int a = t[e], b = t[(e + 1) % 3];
                        // An edge that another bad triangle shares lies inside the cavity; only
                        // unshared edges form its boundary.
                        int shared = bad.Count(o => o != t && o.Contains(a) && o.Contains(b));
                        if (shared == 0)
                            edges.Add(Tuple.Create(a, b));
                    }
                }
                // The bad triangles are replaced by a fan from the new point to each boundary
                // edge.
                triangles.RemoveAll(bad.Contains);
                foreach (var edge in edges)
                    triangles.Add(new[] { edge.Item1, edge.Item2, i });
            }
            foreach (int[] t in triangles)
            {
                // Triangles that touch an enclosing vertex (index n or more) are dropped, and so
                // are degenerate ones whose cross product is about zero.
                if (t.All(v => v < n) && Math.Abs(Cross(all[t[0]], all[t[1]], all[t[2]])) > 1e-9)
                    result.Add(new Vector3<int>(t[0], t[1], t[2]));
            }
            return result;
        }

        /// <summary>
        /// The result is twice the signed area of abc; for a=(0,0), b=(1,0) and c=(0,1) it is 1.
        /// </summary>
        internal static double Cross(Point2<double> a, Point2<double> b, Point2<double> c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        private static bool InCircumcircle(Point2<double>[] all, int[] t, Point2<double> p)
        {
            Point2<double> a = all[t[0]], b = all[t[1]], c = all[t[2]];
            // The winding is made positive so that the sign of the determinant is meaningful
            // whatever order the triangle stores.
            if (Cross(a, b, c) < 0)
            {
                Point2<double> swap = b;
                b = c;
                c = swap;
            }
            double ax = a.X - p.X, ay = a.Y - p.Y, bx = b.X - p.X, by = b.Y - p.Y, cx = c.X - p.X, cy = c.Y - p.Y;
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            // A point on the circle gives zero, so it does not count as inside.
            return det > 0;
        }
    }

    /// <summary>
    /// Clean-up of a triangle mesh.
    /// </summary>
    public static class TriangleFiltering
    {
        /// <summary>
        /// Removes, again and again until none is left, the border triangles (with a side that no other triangle
        /// shares) whose smallest angle is below minAllowedAngle (radians).
        /// </summary>
        public static Vector3<int>[] RemoveSharpBorderTriangles(Vector3<int>[] triangles, Point2<float>[] meshPoints, float minAllowedAngle)
        {
            if (triangles == null) throw new ArgumentNullException(nameof(triangles));
            if (meshPoints == null) throw new ArgumentNullException(nameof(meshPoints));
            var left = triangles.ToList();
            while (true)
            {
                // The edges are counted again on each pass because removing triangles turns their
                // neighbours' edges into border edges.
                var edgeCount = new Dictionary<long, int>();
                foreach (var t in left)
                {
                    foreach (long edge in Edges(t))
                        edgeCount[edge] = edgeCount.TryGetValue(edge, out int c) ? c + 1 : 1;
                }
                // All the triangles that qualify under this pass's counts are removed together; an
                // edge with a count of 1 belongs to one triangle only.
                int removed = left.RemoveAll(t => Edges(t).Any(e => edgeCount[e] == 1) && SmallestAngle(meshPoints, t) < minAllowedAngle);
                if (removed == 0)
                    return left.ToArray();
            }
        }

        private static IEnumerable<long> Edges(Vector3<int> t)
        {
            yield return Edge(t.X, t.Y);
            yield return Edge(t.Y, t.Z);
            yield return Edge(t.Z, t.X);
        }

        private static long Edge(int a, int b)
        {
            // The smaller index goes in the high half, so (a,b) and (b,a) get the same key:
            // Edge(5,3) = (3<<32)|5. The uint cast stops b from sign-extending over the high half.
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }

        private static double SmallestAngle(Point2<float>[] p, Vector3<int> t)
        {
            return Math.Min(Angle(p[t.X], p[t.Y], p[t.Z]), Math.Min(Angle(p[t.Y], p[t.Z], p[t.X]), Angle(p[t.Z], p[t.X], p[t.Y])));
        }

        /// <summary>Angle at a between b and c.</summary>
        private static double Angle(Point2<float> a, Point2<float> b, Point2<float> c)
        {
            double ux = b.X - a.X, uy = b.Y - a.Y, vx = c.X - a.X, vy = c.Y - a.Y;
            double lengths = Math.Sqrt((ux * ux + uy * uy) * (vx * vx + vy * vy));
            // The clamp keeps rounding from pushing the cosine outside Acos's domain; a
            // zero-length side gives 0, so such a triangle counts as sharp for any positive limit.
            return lengths > 0 ? Math.Acos(Math.Max(-1, Math.Min(1, (ux * vx + uy * vy) / lengths))) : 0;
        }
    }
}
