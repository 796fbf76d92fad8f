/*
 * A line with segment and divider points, and a call returning all points together.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IDividedLine : ILine
    {
        DoublePoint[] Segments { get; }
        DoublePoint[] Dividers { get; }
        DoublePoint[] GetAllPoints();
    }
}
