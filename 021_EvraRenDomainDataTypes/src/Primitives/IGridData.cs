/*
 * Grid-based vector data with points, triangles and settable triangle groups; values of one data
 * type come back as nullable doubles, for the whole grid or along a selected path.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using Sobriety.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IGridData : IVectorData
    {
        DoublePoint[] GridPoints { get; }
        Vector3<int>[][] GroupedTriangles { get; set; }
        Vector3<int>[] Triangles { get; }

        double?[] GetValues(GraphDataValueType selectedDataType);
        double?[] GetValues(ISelectedPath path, GraphDataValueType selectedDataType);
    }
}
