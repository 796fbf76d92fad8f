/*
 * Computes scene data from deformed frame data and measured data and is told whether the batch is
 * finished. The result is read from SceneComputedData, and the work can be cancelled.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System;
    using System.Collections.Generic;
    using Cameras;
    using Repository;
    using DataTypes;
    using DataTypes.TrackedData;
    using Utilities;

    // ReSharper disable once InconsistentNaming
    internal interface ISceneDataComputer : IDisposable
    {
        SceneComputedData SceneComputedData { get; }

        void Compute(IList<CountedRef<CameraFrameData>> defFrameData, MeasuredData measuredData, bool batchFinished);

        void CancelAsync();
    }
}
