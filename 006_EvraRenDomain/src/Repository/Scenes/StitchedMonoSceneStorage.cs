using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.ReferenceAggregation;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Scenes
{
    /// <summary>
    /// A scene seen by several single cameras side by side: each camera has its own 2D coordinate system, and all
    /// of them share one millimetre space, in which the views are stitched.
    /// </summary>
    [DataContract]
    public sealed class StitchedMonoSceneStorage : MonoSceneStorageBase
    {
        /// <summary>
        /// With EmitDefaultValue false, false is not written, and a file without the element loads
        /// as false.
        /// </summary>
        [DataMember(Name = "StartsWithThermalCamera", EmitDefaultValue = false)]
        private bool _startsWithThermalCamera;

        private StitchingReferenceDataAggregator _referenceDataAggregator;
        private StitchingReferenceDataAggregator _measuringDataAggregator;
        /// <summary>
        /// This stays null until frames are first shown.
        /// </summary>
        private Size[] _frameResolutions;

        public StitchedMonoSceneStorage(ISceneFilePaths filePaths, int dataLength, int cameraCount, bool startsWithThermalCamera)
            : base(filePaths, dataLength, cameraCount, true)
        {
            _startsWithThermalCamera = startsWithThermalCamera;
            // Deserialization attaches these handlers again in OnValuesDeserialized.
            this.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            this.CoordinateSystemsForSelectedPlane.ForEach(item => item.PropertyChanged += CoordinateSystem_PropertyChanged);

            // This needs _startsWithThermalCamera to be set first, because the aggregators are
            // built from it.
            PostInitReferenceData();
        }

        public override CalibrationType CalibrationType => CalibrationType.Mono;

        /// <summary>
        /// Sets one mono calibration per camera, in camera order.
        /// </summary>
        public override void SetCalibration(CameraCalibration[] cameraCalibrations)
        {
            if (cameraCalibrations == null)
            {
                throw new ArgumentNullException(nameof(cameraCalibrations));
            }
            // All checks come before any assignment, so a rejected array changes no calibration.
            if (cameraCalibrations.Length != CameraStorages.Count)
            {
                throw new ArgumentException("One camera calibration per camera is needed by StitchedMonoSceneStorage.");
            }
            if (cameraCalibrations.Any(item => !(item is MonoCameraCalibration)))
            {
                throw new ArgumentException("Bad type of camera calibration.");
            }

            for (int i = 0; i < cameraCalibrations.Length; i++)
            {
                var calibration = (MonoCameraCalibration)cameraCalibrations[i];
                // Each calibration goes to the coordinate system at index i on every plane and on
                // the selected plane.
                CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems[i].CameraCalibration = calibration);
                CoordinateSystemsForSelectedPlane[i].CameraCalibration = calibration;
            }
        }

        internal override ISceneDataComputer CreateSceneComputer(IReadOnlyList<CountedRef<CameraFrameData>> refFrameData,
            IReadOnlyList<RangeD> tempRanges, IMeasuredData measuredData, IPointFilter pointFilter, bool applyMeasurementCalibration)
        {
            if (tempRanges == null)
            {
                throw new ArgumentNullException(nameof(tempRanges));
            }
            // One range is needed per camera.
            if (tempRanges.Count != CameraStorages.Count)
            {
                throw new ArgumentException(nameof(tempRanges));
            }

            // The extensometer calibration is passed only when measurement calibration is asked
            // for.
            return new StitchedMonoDataComputer(CameraStorages.Select(item => item.ReferenceData).ToArray(),
                CoordinateSystemsForSelectedPlane, refFrameData, tempRanges, measuredData, pointFilter,
                applyMeasurementCalibration ? ExtensometerCalibration : null, ThermalCalibration, DetachedParameters);
        }

        /// <summary>
        /// Stitched views are not post-processed (the program hides post-processing for them): no post-processor.
        /// </summary>
        internal override ISceneDataPostProcessor CreateScenePostProcessor(MeasuredData measuredData, IPointFilter pointFilter, int referenceIndex, bool applyMeasurementCalibration)
        {
            return null;
        }

        public override void Dispose()
        {
            // The aggregators are disposed before the base storage.
            _referenceDataAggregator?.Dispose();
            _measuringDataAggregator?.Dispose();
            base.Dispose();
        }

        protected override void UpdateLastShownFramesInternal(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames)
        {
            base.UpdateLastShownFramesInternal(sceneFrames);
            // A camera without a frame gets Size.Empty, so index i still matches camera i.
            _frameResolutions = sceneFrames.Select(item => item.GetValueOrNull()).Select(frame => frame != null ? new Size(frame.Width, frame.Height) : Size.Empty).ToArray();
        }

        /// <summary>
        /// Each view's points are converted to millimetres by its own coordinate system and stitched into one set
        /// (averaged over the views that hold the point inside their frame).
        /// </summary>
        protected override RealTrackedData ComputeRealData(ReferenceTrackedData[] imageData)
        {
            // The result takes the first view's primitives; only their points are replaced below.
            RealTrackedData newComputedData = new RealTrackedData(imageData[0], DeformedPrimitiveCategory.CopiedImagePrimitive);

            DoublePoint[][] pointsPx = imageData.Select(item => new RealTrackedData(item, DeformedPrimitiveCategory.CopiedImagePrimitive).GetAllPoints()).ToArray();
            // With no points, there is nothing to convert.
            if (pointsPx[0].Length == 0)
            {
                return newComputedData;
            }

            DoublePoint[] ptsMm = StitchedMonoDataComputer.GetWorldPointsFromImagePoints(pointsPx, CoordinateSystemsForSelectedPlane,
                _frameResolutions ?? new Size[imageData.Length]);
            if (ExtensometerCalibration != null)
            {
                // The extensometer correction is applied to the stitched points in millimetres.
                ptsMm = ptsMm.Select(pt => ExtensometerCalibration.CorrectPoint(pt)).ToArray();
            }
            newComputedData.UpdateAllPoints(ptsMm);

            return newComputedData;
        }

        protected override void PostInitReferenceData()
        {
            for (int i = 0; i < CameraStorages.Count; i++)
            {
                // The first view takes the helpers of a mono scene; the other views follow it.
                CameraStorageComputationObjects objectsToCompute = i == 0
                    ? CameraStorageComputationObjects.MarkerDetector | CameraStorageComputationObjects.NeckTrackerInitializer | CameraStorageComputationObjects.PatternQualityEvaluator
                    : CameraStorageComputationObjects.PatternQualityEvaluator;
                ((CameraStorage)CameraStorages[i]).Initialize(new PointConverterDecorator(this, i), HelperConstantProvider, objectsToCompute);
            }

            // Reference data and measuring data each get their own aggregator.
            _referenceDataAggregator = new StitchingReferenceDataAggregator(CameraStorages.Select(item => item.ReferenceData).ToArray(), _startsWithThermalCamera);
            _referenceDataAggregator.DataChanged += ReferenceData_DataChanged;
            _measuringDataAggregator = new StitchingReferenceDataAggregator(CameraStorages.Select(item => item.ImageMeasuringData).ToArray(), _startsWithThermalCamera);
            _measuringDataAggregator.DataChanged += MeasuringData_DataChanged;
        }

        protected override void LockCoordinateSystemIfNeeded()
        {
            // Every plane's coordinate systems are locked, as well as those of the selected plane.
            CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach(item => item.PositionLocked = true));
            CoordinateSystemsForSelectedPlane.ForEach(item => item.PositionLocked = true);
        }

        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            if (name != CoordinateSystem2DPropertyName.PointCoordinates)
            {
                return;
            }

            // As in a mono scene, the mapping is refreshed only while no frame has computed data.
            if (ComputedData != null && ComputedData.All(item => item == null))
            {
                CameraStorages.ForEach(item => item.ReferenceData.RefreshCoordinateMapping());
                InvalidateGraphData();
            }
            UpdateMeasuringData();
        }

        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            // The handler moves from the old plane to the new one, so only the selected plane's
            // systems trigger it.
            attrs.oldValue.CoordinateSystems.ForEach(item => item.PropertyChanged -= CoordinateSystem_PropertyChanged);
            attrs.newValue.CoordinateSystems.ForEach(item => item.PropertyChanged += CoordinateSystem_PropertyChanged);

            // Switching planes counts as a change of coordinates.
            CoordinateSystem_PropertyChanged(sender, CoordinateSystem2DPropertyName.PointCoordinates);
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // The constructor does not run on deserialization: the selected plane and the handlers are set here.
            _currentCoordinateSystemsPlane = CoordinateSystemPlanes[0];
            this.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            this.CoordinateSystemsForSelectedPlane.ForEach(item => item.PropertyChanged += CoordinateSystem_PropertyChanged);
        }

        /// <summary>
        /// Forwards every call to the coordinate system of one camera on whichever plane is selected at the time.
        /// </summary>
        private sealed class PointConverterDecorator : IPxToMmPointConverter
        {
            private readonly StitchedMonoSceneStorage _sceneStorage;
            private readonly int _cameraIndex;

            public PointConverterDecorator(StitchedMonoSceneStorage sceneStorage, int cameraIndex)
            {
                _sceneStorage = sceneStorage;
                _cameraIndex = cameraIndex;
            }

            /// <summary>
            /// The system is looked up on every call, so a change of plane is followed without
            /// rebuilding the decorator.
            /// </summary>
            private CoordinateSystem2D CoordinateSystem => _sceneStorage.CoordinateSystemsForSelectedPlane[_cameraIndex];

            public double DistanceMm => CoordinateSystem.DistanceMm;

            public double DistancePx => CoordinateSystem.DistancePx;

            public DoublePoint ConvertPxToMm(DoublePoint pointPx) => CoordinateSystem.ConvertPxToMm(pointPx);

            public DoublePoint ConvertMmToPx(DoublePoint pointMm) => CoordinateSystem.ConvertMmToPx(pointMm);

            public DoublePoint[] ConvertPxToMm(DoublePoint[] pointsPx) => CoordinateSystem.ConvertPxToMm(pointsPx);

            public DoublePoint[] ConvertMmToPx(DoublePoint[] pointsMm) => CoordinateSystem.ConvertMmToPx(pointsMm);

            public double ConvertMmToPx(double distance) => CoordinateSystem.ConvertMmToPx(distance);

            public double ConvertPxToMm(double distance) => CoordinateSystem.ConvertPxToMm(distance);
        }
    }
}
