using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A quadrilateral primitive exposing its quad and center point, read-only.
    /// </summary>
    public interface IQuad
    {
        DoubleQuad Quad { get; }
        DoublePoint Center { get; }
    }
}
