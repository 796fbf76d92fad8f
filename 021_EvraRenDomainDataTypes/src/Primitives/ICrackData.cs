/*
 * Crack geometry: an axis line, the current crack end point, and settable averages.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ICrackData
    {
        DoubleLine Axis { get; }
        DoublePoint CurrentCrackEnd { get; }
        TableOfAverages Values { get; set; }
    }
}
