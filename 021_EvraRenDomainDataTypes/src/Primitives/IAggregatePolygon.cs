/*
 * Exposes a single polygon component held by a primitive, read-only.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IAggregatePolygon
    {
        PolygonComponent Polygon { get; }
    }
}
