using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A point primitive that also lists the points in its group.
    /// </summary>
    public interface IPointGroup : IPoint
    {
        IReadOnlyList<DoublePoint> Points { get; }
    }
}
