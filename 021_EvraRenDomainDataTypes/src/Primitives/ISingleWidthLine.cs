/*
 * One width line with its anchor point and a flag for whether it is tracked.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ISingleWidthLine
    {
        DoublePoint WidthAnchorPoint { get; }
        DoubleLine WidthLine { get; set; }
        bool IsWidthTracked { get; }
    }
}
