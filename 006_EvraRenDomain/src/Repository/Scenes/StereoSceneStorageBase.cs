/*
 * Keeps scene data for several cameras used as a stereo rig, with each camera's reference data and
 * image measuring data merged through two stereo aggregators. The constructor sets up the camera
 * storages first, then builds both aggregators over them, then updates the measuring data. Every
 * later change to the calibration, AOIs, frames or correlation template size goes to both
 * aggregators, which is why they must exist before any setter runs. ComputeRealData uses the
 * shared calibration to turn each point's per-camera 2D positions into one 3D point. After
 * deserialization, legacy members are moved into their current properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.ReferenceAggregation;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Repository.Scenes
{
    [DataContract]
    public abstract class StereoSceneStorageBase : SceneStorage
    {
        /// <summary>
        /// Legacy member: after deserialization a positive value is copied into
        /// XmlCalibrationFileId and reset to 0, so EmitDefaultValue keeps it from being written
        /// again.
        /// </summary>
        [DataMember(Name = "XmlAdjustmentFileId", EmitDefaultValue = false)]
        private int _legacyXmlAdjustmentFileId;
        /// <summary>
        /// Legacy member: after deserialization it is wrapped into LegacyCoordinateSystemV2 and set
        /// to null, so only the V2 member is saved afterwards.
        /// </summary>
        [DataMember(Name = "CoordinateSystem", EmitDefaultValue = false)]
        private CoordinateSystem3D _legacyCoordinateSystem;

        private CameraCalibration _cameraCalibration;
        /// <summary>
        /// Both aggregators get the same calibration, frames and template size; this one merges
        /// each camera's ReferenceData and the other merges each camera's ImageMeasuringData.
        /// </summary>
        private StereoReferenceDataAggregator _referenceDataAggregator;
        private StereoReferenceDataAggregator _measuringDataAggregator;

        [DataMember(EmitDefaultValue = false)]
        public DoubleRectangle BoundingBox { get; set; }

        public override bool IsExtensometerCalibrationZAxisAllowed => true;

        [DataMember(EmitDefaultValue = false)]
        public FeaModelTransformationSettings TransformationSettings { get; set; }

        [DataMember(Name = "CoordinateSystemV2", EmitDefaultValue = false)]
        protected CountedRef<CoordinateSystem3D> LegacyCoordinateSystemV2 { get; set; }

        /// <summary>
        /// Holds one rectangle per camera, sized to numberOfCameras in the constructor and replaced
        /// as a whole by SetAoi.
        /// </summary>
        public Rectangle[] CurrentAois { get; protected set; }

        public StereoReferenceDataAggregator ReferenceDataAggregator => _referenceDataAggregator;

        [DataMember(Name = "XmlCalibrationFileId", EmitDefaultValue = false)]
        protected int XmlCalibrationFileId { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        internal bool IsFullCircle { get; private set; }

        public virtual CameraCalibration CameraCalibration
        {
            get { return _cameraCalibration; }
            // A non-null calibration whose camera count differs from the number of camera storages
            // throws. Assigning the same instance returns at once, with no recompute or event.
            // Null is accepted and clears the calibration in both aggregators.
            protected set
            {
                if (value != null && value.CameraCount != CameraStorages.Count)
                {
                    throw new InvalidOperationException("Invalid camera calibration. Number of cameras mismatch.");
                }
                if (ReferenceEquals(_cameraCalibration, value))
                {
                    return;
                }

                _cameraCalibration = value;
                // The current AOIs are applied before the calibration is given to the aggregators,
                // so they work with the AOI-adjusted calibration.
                _cameraCalibration?.SetAoi(CurrentAois);
                _referenceDataAggregator.SetStereoCameraCalibration(_cameraCalibration?.Calibration);
                _measuringDataAggregator.SetStereoCameraCalibration(CameraCalibration?.Calibration);
                // Serialized id of the calibration; it becomes 0 when the calibration is cleared,
                // and then it is not emitted.
                XmlCalibrationFileId = _cameraCalibration?.Id ?? 0;
                // Recalculate measuring data only if data already exists
                if (ComputedData != null)
                {
                    InvalidateGraphData();
                    UpdateMeasuringData();
                }

                CameraCalibrationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CameraCalibrationChanged;

        public override DetachedSceneParameters? DetachedParameters
        {
            set
            {
                // Both aggregators take the new stereo template size before the base class stores
                // the parameters; null parameters pass a null size.
                _referenceDataAggregator.UpdateCorrelationParameters(value?.TemplateSizeStereo);
                _measuringDataAggregator.UpdateCorrelationParameters(value?.TemplateSizeStereo);
                base.DetachedParameters = value;
            }
        }

        protected StereoSceneStorageBase(ISceneFilePaths filePaths, int dataLength, int numberOfCameras, bool isFullCircle)
            : base(filePaths, dataLength, numberOfCameras)
        {
            CurrentAois = new Rectangle[numberOfCameras];
            IsFullCircle = isFullCircle;
            // Camera storages must be initialized before the aggregators read their ReferenceData
            // and ImageMeasuringData, and the aggregators must exist before UpdateMeasuringData
            // and any setter that uses them without a null check.
            PostInitReferenceData();
            InitReferenceDataAggregator();
            UpdateMeasuringData();
        }

        public override void ClearAllData(bool recomputationRunning)
        {
            BoundingBox = default(DoubleRectangle);
            base.ClearAllData(recomputationRunning);
        }

        public override void ClearStorage(bool liveTestRunning)
        {
            BoundingBox = default(DoubleRectangle);
            base.ClearStorage(liveTestRunning);
        }

        public override void SetAoi(Rectangle[] aoi)
        {
            // The AOI array must have one entry per camera; a mismatch throws before any state
            // changes.
            if (aoi.Length != CameraStorages.Count)
            {
                throw new InvalidOperationException("Number of AOIs must be the same as the number of cameras.");
            }

            CameraCalibration?.SetAoi(aoi); // This will set internal DIC's aoi
            _referenceDataAggregator.SetStereoCameraCalibration(CameraCalibration?.Calibration); // This is to ensure the calibration applies to correct aoi.
            _measuringDataAggregator.SetStereoCameraCalibration(CameraCalibration?.Calibration); // This is to ensure the calibration applies to correct aoi.
            // Stored after the aggregators are refreshed, so a calibration assigned later also
            // gets these AOIs.
            CurrentAois = aoi;

            // Listeners are told only when a calibration exists, since only then did the AOI
            // change alter the calibration they see.
            if (CameraCalibration != null)
            {
                // You can not set camera calibration this way.
                CameraCalibrationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override string SaveCameraCalibrationIfAny(int cameraIndex)
        {
            // A single stereo calibration covers all cameras, so only camera 0 saves it; other
            // indexes, or no calibration, give an empty string.
            return cameraIndex == 0 && CameraCalibration != null
                ? CameraCalibration.Save(FilePaths)
                : String.Empty;
        }

        protected override void UpdateLastShownFramesInternal(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames)
        {
            _referenceDataAggregator.SetFrames(sceneFrames);
            _measuringDataAggregator.SetFrames(sceneFrames);
        }

        protected override RealTrackedData ComputeRealData(ReferenceTrackedData[] imageData)
        {
            // Starts as a copy of the first camera's data, so with no calibration the result keeps
            // that camera's 2D points.
            var dataResult = new RealTrackedData(imageData[0], DeformedPrimitiveCategory.CopiedImagePrimitive);
            if (CameraCalibration == null)
            {
                return dataResult;
            }

            // Just take the first part of the stereo reference data (which are data as deformed points)
            var singleCamData = imageData.Select(item => new RealTrackedData(item, DeformedPrimitiveCategory.CopiedImagePrimitive)).ToArray().
                Select(item => item.GetAllPoints().ToArrayOfNullablePoint2F()).ToArray();

            var mapper = PointMapper.Create3D(CameraCalibration.Calibration.Cameras, 0.0);
            var pts = new DoublePoint[singleCamData[0].Length];
            // The loop runs over the first camera's point count. With 2 cameras and 3 points, step
            // i=1 passes {camera0[1], camera1[1]} to ReconstructPoint and stores the 3D point in
            // pts[1].
            for (int i = 0; i < pts.Length; i++)
            {
                var pts2D = singleCamData.Select(item => item[i]).ToArray(); // This reinterprets pts in 2 dimensions per camera to one dimension with all the points in it
                var p3d = mapper.ReconstructPoint(pts2D);
                pts[i] = new DoublePoint(p3d);
            }

            // The coordinate system is applied before the extensometer correction, so the
            // correction works on transformed points.
            pts = ApplyCoordinateSystemIfNeeded(pts);
            // If extensioneter was set, we need to correct the data
            if (ExtensometerCalibration != null)
            {
                pts = pts.Select(pt => ExtensometerCalibration.CorrectPoint(pt)).ToArray();
            }

            dataResult.UpdateAllPoints(pts, false);
            return dataResult;
        }

        protected abstract DoublePoint[] ApplyCoordinateSystemIfNeeded(DoublePoint[] points);

        protected sealed override void PostInitReferenceData()
        {
            // Every camera gets a pattern quality evaluator, and only even-indexed cameras also
            // get a marker detector; with 2 cameras, only camera 0 detects markers.
            for (var i = 0; i < CameraStorages.Count; ++i)
            {
                CameraStorageComputationObjects options = CameraStorageComputationObjects.PatternQualityEvaluator;
                if (i%2 == 0)
                {
                    options |= CameraStorageComputationObjects.MarkerDetector;
                }
                ((CameraStorage)CameraStorages[i]).Initialize(null, HelperConstantProvider, options);
            }
        }

        protected void InitReferenceDataAggregator()
        {
            _referenceDataAggregator = new StereoReferenceDataAggregator(CameraStorages.Select(item => item.ReferenceData).ToArray(), DetachedParameters?.TemplateSizeStereo, IsFullCircle);
            _referenceDataAggregator.DataChanged += ReferenceData_DataChanged;

            _measuringDataAggregator = new StereoReferenceDataAggregator(CameraStorages.Select(item => item.ImageMeasuringData).ToArray(), DetachedParameters?.TemplateSizeStereo, IsFullCircle);
            _measuringDataAggregator.DataChanged += MeasuringData_DataChanged;

            // Subscribes to the shared settings instance; Dispose removes this handler, otherwise
            // the settings would keep a reference to this storage.
            SettingsLocator.Instance.GetSettings<ComputationSettings>().PropertyChanged += ComputationSettings_PropertyChanged;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Legacy data wins only when positive; a stored 0 leaves the deserialized
            // XmlCalibrationFileId as it is.
            if (_legacyXmlAdjustmentFileId > 0)
            {
                XmlCalibrationFileId = _legacyXmlAdjustmentFileId;
                _legacyXmlAdjustmentFileId = 0;
            }
            if (_legacyCoordinateSystem != null)
            {
                LegacyCoordinateSystemV2 = new CountedRef<CoordinateSystem3D>(_legacyCoordinateSystem);
                _legacyCoordinateSystem = null;
            }
        }

        protected virtual void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName name)
        {
            // Only template size changes affect the aggregators; every other setting is ignored
            // here.
            if (name != ComputationSettingPropertyName.TemplateSize)
            {
                return;
            }
            // Sends the template size from the current DetachedParameters, or null when there are
            // none, to both aggregators.
            _referenceDataAggregator.UpdateCorrelationParameters(DetachedParameters?.TemplateSizeStereo);
            _measuringDataAggregator.UpdateCorrelationParameters(DetachedParameters?.TemplateSizeStereo);
        }

        public override void Dispose()
        {
            // The handler is removed first, then both aggregators are disposed, with null checks
            // in case construction never created them.
            SettingsLocator.Instance.GetSettings<ComputationSettings>().PropertyChanged -= ComputationSettings_PropertyChanged;
            _referenceDataAggregator?.Dispose();
            _measuringDataAggregator?.Dispose();
            base.Dispose();
        }
    }
}
