/*
 * Disposable contract that processes a list of computed image tracked data with measured data and
 * exposes the resulting real tracked data.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System;
    using System.Collections.Generic;
    using DataTypes;
    using DataTypes.TrackedData;

    internal interface ISceneDataPostProcessor : IDisposable
    {
        RealTrackedData ComputedSceneData { get; }

        void Process(IList<ImageTrackedData> computedImageData, MeasuredData measuredData, bool batchFinished);
    }
}
