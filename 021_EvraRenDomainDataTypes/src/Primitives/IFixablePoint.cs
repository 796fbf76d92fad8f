/*
 * A point that reports, read-only, whether its position is fixed.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IFixablePoint : IPoint
    {
        bool IsFixed { get; }
    }
}
