/*
 * Extends the polygon aggregate with a triangulated grid: global and local polygon lists, grid
 * points, integer-triple triangles, sector lengths, and display and editing switches. Grid data is
 * replaced through SetGridData, whose shorter overload leaves out sector lengths.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using Sobriety.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IAggregatedPolygonsWithGrid : IAggregatedPolygons
    {
        IReadOnlyList<PolygonComponent> LocalIncludedPolygons { get; }
        IReadOnlyList<PolygonComponent> LocalExcludedPolygons { get; }
        DoublePoint[] LocalGridPoints { get; }
        Vector3<int>[] OffsetLocalTriangles { get; }
        DoublePoint[] GridPoints { get; }
        Vector3<int>[] Triangles { get; }
        int[] SectorLengths { get; }
        bool EditMesh { get; set; }
        bool FillHoles { get; set; }
        bool HideColorMap { get; set; }
        bool HideGridPoints { get; set; }
        bool SectorsIndependent { get; set; }
        bool UserDefinedGridPoints { get; }
        int GridDataIndex { get; }

        /// <summary>
        /// Takes the arrays in one call, so callers supply points, triangles and sector lengths
        /// together rather than one property at a time.
        /// </summary>
        void SetGridData(DoublePoint[] gridPoints, Vector3<int>[] triangles, int[] sectorLengths);
        void SetGridData(DoublePoint[] gridPoints, Vector3<int>[] triangles);

        void SetVectorVisibilityFlags(bool[] flags);
    }
}
