/*
 * Names the properties of a 2D coordinate system: display flags, locking, calibration, points,
 * AOI, status and caliper distance.
 */
namespace EvraRen.Domain.Computation
{
    public enum CoordinateSystem2DPropertyName
    {
        DistortionsMapShown,
        MetrologyToolShown,
        FreeEditingEnabled,
        PositionLocked,
        Shown,
        CameraCalibration,
        PointCoordinates,
        Aoi,
        Status,
        ScaleCaliperDistanceMm
    }
}
