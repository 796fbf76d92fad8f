/*
 * Converts between pixels and millimetres for points, point arrays and scalar distances, and
 * exposes a matching pair of reference distances in each unit.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface IPxToMmPointConverter
    {
        double DistanceMm { get; }
        double DistancePx { get; }

        DoublePoint ConvertPxToMm(DoublePoint pointPx);
        DoublePoint ConvertMmToPx(DoublePoint pointMm);
        DoublePoint[] ConvertPxToMm(DoublePoint[] pointsPx);
        DoublePoint[] ConvertMmToPx(DoublePoint[] pointsMm);

        double ConvertMmToPx(double distance);
        double ConvertPxToMm(double distance);
    }
}
