/*
 * An angle given by a vertex and two ray end points, with a validity flag.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IAngle
    {
        DoublePoint Vertex { get; }
        DoublePoint FirstRayEnd { get; }
        DoublePoint SecondRayEnd { get; }
        bool IsValid { get; }
    }
}
