/*
 * Names the properties of a 3D coordinate system, from its flags to its AOI.
 */
namespace EvraRen.Domain.Computation
{
    public enum CoordSystem3DPropertyName
    {
        IsEnabled,
        IsShown,
        IsMotionRemovalActive,
        IsFixed,
        PointCoordinates,
        Aoi
    }
}
