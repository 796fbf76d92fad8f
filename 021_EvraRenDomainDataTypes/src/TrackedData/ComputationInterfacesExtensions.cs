/*
 * Extension methods that apply an IPxToMmPointConverter to lines and distances. A line is mapped
 * by converting both endpoints. A distance is mapped by sampling points around a centre and
 * averaging how far they land from the mapped centre.
 */
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public static class ComputationInterfacesExtensions
    {
        public static DoubleLine ConvertPxToMm(this IPxToMmPointConverter converter, DoubleLine line)
        {
            return new DoubleLine(converter.ConvertPxToMm(line.StartPoint),
                                  converter.ConvertPxToMm(line.EndPoint));
        }

        public static double TransformDistanceAroundPoint(this IPxToMmPointConverter src,
                                                          DoublePoint pt,
                                                          double distance)
        {
            // Builds four points offset by distance along +x, -x, +y and -y, maps each one and the
            // centre, then averages the four mapped distances. For example, a uniform scale of 0.1
            // with distance 10 gives 1.0 for each point, so the result is 1.0.
            var ptArray = new[]
            {
                new DoublePoint(pt.X + distance, pt.Y),
                new DoublePoint(pt.X - distance, pt.Y),
                new DoublePoint(pt.X, pt.Y + distance),
                new DoublePoint(pt.X, pt.Y - distance)
            };

            var mappedPt = src.ConvertPxToMm(pt);

            return ptArray.Select(src.ConvertPxToMm)
                          .Select(a => mappedPt.DistanceTo(a))
                          .Average();
        }
    }
}
