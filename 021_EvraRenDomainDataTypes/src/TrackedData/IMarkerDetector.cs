/*
 * Detects marker positions, using a pixel-to-millimetre converter and returning suggested names
 * through an out array.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface IMarkerDetector
    {
        DoublePoint[] Detect(out string[] suggestedNames, IPxToMmPointConverter converter);
    }
}
