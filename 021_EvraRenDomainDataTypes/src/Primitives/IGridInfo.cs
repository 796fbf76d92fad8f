/*
 * Read-only view of a grid's display state: name, points, triangles, sector lengths, range types
 * with global and custom ranges, fill and hide switches, selected point ids and vector visibility
 * flags. Apart from the inherited HideVectors, only DisplayedDataType can be set;
 * SelectedGridPointIds is a SortedSet, so ids stay ordered and unique.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using Sobriety.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IGridInfo : IVectorInfo
    {
        string Name { get; }
        DoublePoint[] GridPoints { get; }
        int[] SectorLengths { get; }
        TableOfRangeTypes SelectedRangeTypes { get; }
        TableOfRanges GlobalRanges { get; }
        TableOfRanges CustomRanges { get; }
        bool FillHoles { get; }
        bool HideColorMap { get; }
        bool HideGridPoints { get; }
        bool SectorsIndependent { get; }
        SortedSet<int> SelectedGridPointIds { get; }
        GraphDataValueType DisplayedDataType { get; set; }
        string DisplayedDataDescription { get; }
        Vector3<int>[] Triangles { get; }
        bool[] VectorVisibilityFlags { get; }
    }
}
