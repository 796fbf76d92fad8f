/*
 * A line whose start and end points can each be fixed separately.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IFixableLine : ILine
    {
        bool IsStartPointFixed { get; set; }
        bool IsEndPointFixed { get; set; }
    }
}
