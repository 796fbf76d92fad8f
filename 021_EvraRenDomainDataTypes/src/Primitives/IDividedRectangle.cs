/*
 * A fixable line paired with a rectangle and a horizontal-orientation flag.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IDividedRectangle : IFixableLine
    {
        DoubleRectangle Rectangle { get; }
        bool LineIsHorizontal { get; }
    }
}
