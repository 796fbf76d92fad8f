/*
 * Status values for a 2D coordinate system; Unknown is zero, so it is the default.
 */
namespace EvraRen.Domain.Computation
{
    public enum CoordinateSystem2DStatus
    {
        Unknown,
        Default,
        Scaled,
        Manual,
        Calibrated
    }
}
