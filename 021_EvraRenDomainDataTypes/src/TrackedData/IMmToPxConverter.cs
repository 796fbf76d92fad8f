/*
 * Converts millimetre coordinates to pixels for single points.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface IMmToPxConverter
    {
        DoublePoint ConvertMmToPx(DoublePoint pointMm);
        /// <summary>
        /// The start point lets a vector be converted relative to where it begins, rather than as a
        /// lone point.
        /// </summary>
        DoublePoint ConvertMmToPx(DoublePoint vectorMm, DoublePoint vectorStartMm);
    }
}
