using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A named path made of selected points, whose positions are worked out against a grid.
    /// </summary>
    public interface ISelectedPath
    {
        string Name { get; }
        IList<ISelectedPoint> Points { get; }

        List<double?> GetPathPointsPositions(IGridData gridData);
    }
}
