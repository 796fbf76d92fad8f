/*
 * Base for computers that turn measured point locations into scene data and keep derived values in
 * step with it. Points pass through the optional calibration and then the point filter, and the
 * result replaces ComputedSceneData as a new object. A subclass must call
 * InitializePostCorrelationComputer before the update and recompute methods, because those use
 * that computer. Each reinitialization is then followed by post-correlation and stress updates.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Basic computer for scene data (for example for displacements).
    /// </summary>
    internal abstract class SceneDataComputer
    {
        /// <summary>
        /// Reference tracked data.
        /// </summary>
        private readonly ReferenceTrackedData _referenceInfo;

        /// <summary>
        /// Post correlation computer (for smoothing etc.).
        /// </summary>
        private PostCorrelationComputer _postCorrelationComputer;

        /// <summary>
        /// Thansformation correction applied after measurement.
        /// </summary>
        private readonly IMeasurementCalibration _measurementCalibration;

        /// <summary>
        /// Point filter.
        /// </summary>
        private readonly IPointFilter _pointFilter;

        /// <summary>
        /// The computed scene data.
        /// </summary>
        public RealTrackedData ComputedSceneData { get; private set; }

        /// <summary>
        /// Reference data and point filter are required, while the calibration may be null; scene
        /// data starts empty so ComputedSceneData is never null.
        /// </summary>
        protected SceneDataComputer(
            ReferenceTrackedData referenceInfo,
            IPointFilter pointFilter,
            IMeasurementCalibration measurementCalibration)
        {
            LegacyContract.Requires<ArgumentNullException>(referenceInfo != null, "referenceInfo");
            LegacyContract.Requires<ArgumentNullException>(pointFilter != null, "pointFilter");
            _referenceInfo = referenceInfo;
            _pointFilter = pointFilter;
            _measurementCalibration = measurementCalibration;
            InvalidateSceneData();
        }

        /// <summary>
        /// Builds the post-correlation computer from whatever ComputedSceneData holds at the moment
        /// of the call, so calling it after the first ReinitializeSceneData gives it filtered
        /// points.
        /// </summary>
        protected void InitializePostCorrelationComputer(
            IMeasuredData measuredData, bool isStereo, IMmToPxConverter mmToPxConverter)
        {
            _postCorrelationComputer = new PostCorrelationComputer(
                _referenceInfo, ComputedSceneData, measuredData, isStereo, mmToPxConverter);
        }

        /// <summary>
        /// The post-correlation computer must already exist. Because ReinitializeSceneData swaps in
        /// a new scene data object, the current one is handed over again here before each image
        /// data set is applied.
        /// </summary>
        protected void UpdateComputedPostCorrelationData(
            params ImageTrackedData[] computedImageData)
        {
            if (computedImageData == null)
            {
                throw new ArgumentNullException("computedImageData");
            }
            LegacyContract.Requires<ArgumentException>(
                computedImageData.Length != 0, "computedImageData");
            _postCorrelationComputer.UpdateDataInfo(_referenceInfo);
            _postCorrelationComputer.UpdateRealData(ComputedSceneData);
            foreach (ImageTrackedData imageData in computedImageData)
            {
                _postCorrelationComputer.UpdateImageData(imageData);
            }
        }

        /// <summary>
        /// Recomputes with the latest scene data object and the given measurement; it also needs
        /// the post-correlation computer to exist.
        /// </summary>
        protected void RecomputePostCorrelationData(MeasuredData measuredData)
        {
            _postCorrelationComputer.Recompute(ComputedSceneData, measuredData);
        }

        /// <summary>
        /// Derives stress values from the reference, the current scene data and the measurement.
        /// </summary>
        protected void UpdateStressValues(IMeasuredData measuredData)
        {
            StressComputer.Compute(_referenceInfo, ComputedSceneData, measuredData);
        }

        /// <summary>
        /// Reinitializes scene data.
        /// </summary>
        /// <param name="computedLocationsMm">The computed locations mm.</param>
        /// <param name="measurementTime">Measurement time.</param>
        /// <param name="batchFinished">
        ///     Flag that indicates if the batch is finished.
        /// </param>
        protected void ReinitializeSceneData(
            IReadOnlyList<DoublePoint> computedLocationsMm, double measurementTime,
            bool batchFinished)
        {
            // Calibration is applied per point before filtering, so the filters see corrected
            // coordinates.
            if (_measurementCalibration != null)
            {
                computedLocationsMm = computedLocationsMm.Select(
                    p => _measurementCalibration.CorrectPoint(p)).ToArray();
            }
            IReadOnlyList<DoublePoint> filteredPoints = _pointFilter.Filter(
                computedLocationsMm, measurementTime, batchFinished);
            // Each call builds a fresh scene data object, so anything still holding the previous
            // one keeps the old points.
            ComputedSceneData = new RealTrackedData(_referenceInfo,
                DataTypes.Primitives.DeformedPrimitiveCategory.EmptyWorldPrimitive);
            ComputedSceneData.UpdateAllPoints(filteredPoints, false);
        }

        /// <summary>
        /// Invalidates scene data.
        /// </summary>
        protected void InvalidateSceneData()
        {
            ComputedSceneData = new RealTrackedData(_referenceInfo,
                DataTypes.Primitives.DeformedPrimitiveCategory.EmptyWorldPrimitive);
        }
    }
}
