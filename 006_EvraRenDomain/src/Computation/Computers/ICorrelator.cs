/*
 * Correlator contract: Correlate takes a list of reference-counted camera frames, and its results
 * are then read from the computed points, the image points and the standard deviations.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System.Collections.Generic;
    using DataTypes.Geometry;
    using Cameras;
    using Utilities;

    // ReSharper disable once InconsistentNaming
    internal interface ICorrelator
    {
        DoublePoint[][] ComputedImagePoints { get; }

        DoublePoint[] ComputedPoints { get; }

        DoublePoint[] StandardDeviations { get; }

        void Correlate(IList<CountedRef<CameraFrameData>> frames);

        void CancelAsync();
    }
}
