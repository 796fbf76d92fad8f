/*
 * Turns each correlated image's tracked pixel points into scene data in millimetres, one image per
 * call, and keeps the crack-tracking probe managers in step with it. The constructor and Process
 * run the same sequence. They convert points with the coordinate system, reinitialize the scene
 * data, initialize or recompute the post-correlation data, update it from the image, update stress
 * values and then refresh the crack probe managers. Managers are created only at construction, so
 * Process can update only those probes. Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// This computer processes the incoming image data into
    /// computed scene data, and it does this one image at a time.
    /// </summary>
    internal class MonoDataPostProcessor : SceneDataComputer, ISceneDataPostProcessor, IDisposable
    {
        public MonoDataPostProcessor(
            ReferenceTrackedData referenceInfo,
            ImageTrackedData computedImageData,
            CoordinateSystem2D coordinateSystem,
            MeasuredData measuredData,
            IPointFilter pointFilter,
            IMeasurementCalibration measurementCalibration)
            : base(referenceInfo, pointFilter, measurementCalibration)
        {
            if (computedImageData == null) throw new ArgumentNullException("computedImageData");
            if (coordinateSystem == null) throw new ArgumentNullException("coordinateSystem");
            if (measuredData == null) throw new ArgumentNullException("measuredData");

            _coordinateSystem = coordinateSystem;
            // Set before the first px-to-mm conversion below, which uses this same coordinate
            // system.
            _coordinateSystem.PositionLocked = true;
            _referenceInfo = referenceInfo;

            // The constructor always passes true as the last argument, while Process passes
            // batchFinished. The post-correlation computer is initialized here and only recomputed
            // in Process, so construction must come first.
            ReinitializeSceneData(GetPointsMmFromImageData(computedImageData), measuredData.ComputationTimestampSeconds, true);
            InitializePostCorrelationComputer(measuredData, false, coordinateSystem);
            UpdateComputedPostCorrelationData(new[] { computedImageData });
            UpdateStressValues(measuredData);

            var refCrackProbes = _referenceInfo.GetCrackProbes();
            var deformedImgProbes = computedImageData.GetCrackProbes();
            // Read only after the scene data has been reinitialized and updated above. It is
            // indexed in step with the reference and image probe arrays.
            var deformedRealProbes = ComputedSceneData.GetCrackProbes();
            var gridArea = computedImageData.GetGridArea();
            // Without reference probes or a grid area, no managers are created, and Process never
            // updates crack probes for this processor.
            if (refCrackProbes.Length > 0 && gridArea != null)
            {
                _ctCrackProbeManagers = new PostCorrelationCrackProbeManager[refCrackProbes.Length];

                for (int i = 0; i < _ctCrackProbeManagers.Length; i++)
                {
                    var refCrackProbe = refCrackProbes[i];
                    // Only crack-tracking probes get a manager. Other slots stay null, which keeps
                    // the indices aligned with the probe arrays.
                    if(refCrackProbe.DetectionMethod == CrackDetectionMethod.CrackTracking)
                    {
                        var deformedRealProbe = deformedRealProbes[i];
                        var mng = new PostCorrelationCrackProbeManager(deformedRealProbe, refCrackProbe);
                        // Each new manager is brought up to date with this image, in the same call
                        // order that Process uses later.
                        mng.Recompute(deformedRealProbe, measuredData);
                        mng.UpdateReferenceInfo(refCrackProbe);
                        mng.UpdateImageData(deformedImgProbes[i], null);
                        mng.UpdateRealData(deformedRealProbe);
                        _ctCrackProbeManagers[i] = mng;
                    }
                }
            }
        }

        private DoublePoint[] GetPointsMmFromImageData(ImageTrackedData imageData)
        {
            var coordSystem = _coordinateSystem;
            return imageData.GetAllPoints(false).Select(pointPx => coordSystem.ConvertPxToMm(pointPx)).ToArray();
        }

        public void Process(IList<ImageTrackedData> computedImageData, MeasuredData measuredData, bool batchFinished)
        {
            // Exactly one non-null image is accepted per call; an empty list, two images or a null
            // entry all throw.
            if(computedImageData == null || computedImageData.Any(item => item == null) || computedImageData.Count != 1)
                throw new ArgumentException("computedImageData");

            if(measuredData == null) throw new ArgumentNullException("measuredData");

            var computedImageItem = computedImageData[0];
            // An image with an invalid motion removal matrix invalidates the scene data and
            // returns early. Neither the scene data nor the crack probes are updated from that
            // image.
            if(computedImageItem.MotionRemovalMatrix != null)
            {
                if(!computedImageItem.MotionRemovalMatrix.Value.IsValid)
                {
                    InvalidateSceneData(); // Invalidate the computation
                    return;
                }
            }

            ReinitializeSceneData(GetPointsMmFromImageData(computedImageItem), measuredData.ComputationTimestampSeconds, batchFinished);
            RecomputePostCorrelationData(measuredData);
            UpdateComputedPostCorrelationData(new[] { computedImageItem });
            UpdateStressValues(measuredData);

            var gridArea = computedImageItem.GetGridArea();
            // Managers exist only if they were created at construction. A missing grid area in
            // this image skips the crack update for this call only.
            if (_ctCrackProbeManagers != null && gridArea != null)
            {
                var refCrackProbes = _referenceInfo.GetCrackProbes();
                var deformedImgProbes = computedImageItem.GetCrackProbes();
                var deformedRealProbes = ComputedSceneData.GetCrackProbes();

                for (int i = 0; i < _ctCrackProbeManagers.Length; i++)
                {
                    var crackProbe = _ctCrackProbeManagers[i];
                    // Null slots belong to probes that are not crack-tracked.
                    if(crackProbe != null)
                    {
                        crackProbe.Recompute(deformedRealProbes[i], measuredData);
                        crackProbe.UpdateReferenceInfo(refCrackProbes[i]);
                        crackProbe.UpdateImageData(deformedImgProbes[i], null);
                        crackProbe.UpdateRealData(deformedRealProbes[i]);
                    }
                }
            }
        }

        public void Dispose()
        {
            // The null-conditional calls skip both a missing array and its null slots.
            _ctCrackProbeManagers?.ForEach(item => item?.Dispose());
        }

        private readonly CoordinateSystem2D _coordinateSystem;
        private readonly ReferenceTrackedData _referenceInfo;
        /// <summary>
        /// One slot per reference crack probe, null where the probe is not crack-tracked. The whole
        /// array is null when no managers were created.
        /// </summary>
        private readonly PostCorrelationCrackProbeManager[] _ctCrackProbeManagers;
    }
}
