/*
 * A settable divided line that is also lockable, with two read-only mode flags.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IReferencePolyline : IReferenceDividedLine, ILockableLine
    {
        bool AreSegmentsIndependent { get; }
        bool FreeEdit { get; }
    }
}
