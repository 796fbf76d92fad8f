/*
 * Groups included and excluded polygons; included ones change only through the two methods,
 * excluded ones through the returned list.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IAggregatedPolygons
    {
        IReadOnlyList<PolygonComponent> IncludedPolygons { get; }
        List<PolygonComponent> ExcludedPolygons { get; }

        void AddIncludedPolygon(PolygonComponent includedPolygon);
        void RemoveIncludedPolygonAt(int index);
    }
}
