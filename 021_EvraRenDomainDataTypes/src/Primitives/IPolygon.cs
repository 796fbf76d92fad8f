using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A polygon exposed as a read-only list of vertices.
    /// </summary>
    public interface IPolygon
    {
        IReadOnlyList<DoublePoint> Vertices { get; }
    }
}
