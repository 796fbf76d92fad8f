/*
 * A polygon whose vertices can be added, moved by index or removed by index.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IEditablePolygon : IPolygon
    {
        void AddVertex(DoublePoint location);
        void MoveVertex(int vertexIndex, DoublePoint newLocation);
        void RemoveVertex(int vertexIndex);
    }
}
