/*
 * Updates the triangles in deformed areas from reference areas given as aggregated polygons with
 * grids.
 */
namespace EvraRen.Domain.Computation
{
    using System.Collections.Generic;
    using DataTypes.Primitives;

    public interface IAreaTriangulator
    {
        void UpdateTrianglesInDeformedAreas(IAggregatedPolygonsWithGrid[] refAreas, IEnumerable<IGridData> defAreas);
    }
}
