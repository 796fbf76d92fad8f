/*
 * Combinable bit flags for computation objects; None sets no bits.
 */
namespace EvraRen.Domain.Repository
{
    using System;

    [Flags]
    internal enum CameraStorageComputationObjects
    {
        None = 0,
        MarkerDetector = 1 << 0,
        NeckTrackerInitializer = 1 << 1,
        PatternQualityEvaluator = 1 << 2
    }
}
