/*
 * A fixable line with a jaws rectangle, its enabled flag and orientation flag.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IJawsRectangle : IFixableLine
    {
        bool JawsEnabled { get; }
        DoubleRectangle JawsRectangle { get; }
        bool LineIsHorizontal { get; }
    }
}
