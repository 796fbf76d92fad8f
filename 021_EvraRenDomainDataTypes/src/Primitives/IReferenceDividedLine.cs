/*
 * A divided line whose segment count, divider count or full divider array can be set.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IReferenceDividedLine : IDividedLine
    {
        void SetSegmentsCount(int numSegments);
        void SetDividerCount(int numDividers);
        void SetAllDividers(DoublePoint[] dividers);
    }
}
