/*
 * Converts sequences of DoublePoint into arrays or lazy sequences of Point2 and Point3 in double,
 * float, int or nullable form, averages points, and blends grid points by weights. The Prune
 * methods drop invalid points before converting. The matching ExpandFrom methods then walk the
 * original sequence again and put processed results back in place, filling Invalid where points
 * were dropped. For that to line up, the list passed back must hold exactly one entry per valid
 * point, in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Sobriety.Geometry;

namespace EvraRen.Domain.DataTypes.Geometry
{
    public static class DoublePointEnumerableExtensions
    {
        /// <summary>
        /// Copies the input to an array once so it can both sum and count it. It starts from the
        /// origin, adds with the + operator and divides by the count; for example, (0,0,0), (2,2,2)
        /// and (4,4,4) sum to (6,6,6), and dividing by 3 gives (2,2,2).
        /// </summary>
        public static DoublePoint Average(this IEnumerable<DoublePoint> origList)
        {
            DoublePoint[] array = origList.ToArray<DoublePoint>();
            return array.Aggregate<DoublePoint, DoublePoint>(
                new DoublePoint(0.0, 0.0, 0.0),
                (seed, next) => seed + next
            ) / (double)array.Length;
        }

        public static Point2<double>[] ToArrayOfPoint2(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToPoint2()).ToArray();
        }

        public static Point2<float>[] ToArrayOfPoint2F(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToPoint2F()).ToArray();
        }

        public static Point2<float>?[] ToArrayOfNullablePoint2F(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToNullablePoint2F()).ToArray();
        }

        public static Point3<float>[] ToArrayOfPoint3F(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToPoint3F()).ToArray();
        }

        public static Point2<int>[] ToArrayOfPoint2I(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToPoint2I()).ToArray();
        }

        /// <summary>
        /// Filtering is lazy and runs when the result is enumerated. The number of points produced
        /// equals the number of valid input points, which is exactly how many entries
        /// ExpandFromPrunedPoint2 reads back.
        /// </summary>
        public static IEnumerable<Point2<double>> PruneToPoint2(this IEnumerable<DoublePoint> origList)
        {
            return origList
                .Where(item => item.IsValid)
                .Select(item => item.ToPoint2());
        }

        public static IEnumerable<Point2<float>> PruneToPoint2F(this IEnumerable<DoublePoint> origList)
        {
            return origList
                .Where(item => item.IsValid)
                .Select(item => item.ToPoint2F());
        }

        public static Point3<double>[] ToArrayOfPoint3(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToPoint3()).ToArray();
        }

        public static Point3<double>?[] ToArrayOfNullablePoint3(this IEnumerable<DoublePoint> points)
        {
            return points.Select(p => p.ToNullablePoint3()).ToArray();
        }

        public static IEnumerable<Point3<double>> PruneToPoint3(this IEnumerable<DoublePoint> origList)
        {
            return origList
                .Where(item => item.IsValid)
                .Select(item => item.ToPoint3());
        }

        /// <summary>
        /// The offs counter lives in the closure and advances only for valid items, so the i-th
        /// valid point takes prunedList[i]. For example, [A, invalid, B] with pruned [A', B']
        /// yields [A', Invalid, B']. Enumerate the result only once, since offs is not reset
        /// between passes.
        /// </summary>
        public static IEnumerable<DoublePoint> ExpandFromPrunedPoint2(this IEnumerable<DoublePoint> origList, IList<Point2<double>> prunedList)
        {
            int offs = 0;
            return origList.Select(item =>
            {
                if (!item.IsValid)
                    return DoublePoint.Invalid;
                return new DoublePoint(prunedList[offs++]);
            });
        }

        /// <summary>
        /// Same placement rule as ExpandFromPrunedPoint2, for results that were pruned to Point3.
        /// </summary>
        public static IEnumerable<DoublePoint> ExpandFromPrunedPoint3(this IEnumerable<DoublePoint> origList, IList<Point3<double>> prunedList)
        {
            int offs = 0;
            return origList.Select(item =>
            {
                if (!item.IsValid)
                    return DoublePoint.Invalid;
                return new DoublePoint(prunedList[offs++]);
            });
        }

        /// <summary>
        /// Returns Invalid when point is null or any associated id is at least gridPoints.Count.
        /// Otherwise it pairs ids with weights by position through Zip, which stops at the shorter
        /// list, and sums weight times grid point without normalizing. For example, ids [0,2] with
        /// weights [0.25,0.75] give 0.25*g0 + 0.75*g2. An empty id list passes the check, but then
        /// the seedless Aggregate throws InvalidOperationException.
        /// </summary>
        public static DoublePoint GetSelectedPoint(this IList<DoublePoint> gridPoints, DataTypes.Primitives.ISelectedPoint point)
        {
            if (point == null || point.AssociatedGridPoints.Any(id => gridPoints.Count <= id))
                return DoublePoint.Invalid;

            return point.AssociatedGridPoints
                .Zip(point.AssociatedGridPointsWeights, (a, b) => new { Id = a, Weight = b })
                .Select(a => (double)a.Weight * gridPoints[a.Id])
                .Aggregate((a, b) => a + b);
        }
    }
}
