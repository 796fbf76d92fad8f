/*
 * Calibration kinds; Mono is the first member, so it is the default value.
 */
namespace EvraRen.Domain.Calibrations
{
    public enum CalibrationType
    {
        Mono,
        Stereo,
        StereoStitched
    }
}
