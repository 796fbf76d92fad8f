/*
 * Stores a two-camera stereo scene and attaches a 3D coordinate system to it. The coordinate
 * system is kept in step with the scene's AOIs, stereo calibration, detached parameters, last
 * shown frames and stereo correlation settings. The stereo computer and post-processor are built
 * from camera storages 0 (left) and 1 (right). After deserialization, an attribute hook restores
 * or creates the coordinate system and re-subscribes to it, and SetValuesOnDeserialized reloads
 * the calibration from its XML file, repairing it at most once. Disabling a coordinate system
 * defined by custom points turns those points into point probes in the reference data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using log4net;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Scenes
{
    [DataContract]
    public sealed class StereoSceneStorage : StereoSceneStorageBase, IStereoStorage, ISceneStorage
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stereo correlation parameters seen most recently. They are compared on each settings
        /// change so that the coordinate system's transforms are invalidated only when the
        /// parameters actually differ.
        /// </summary>
        private CorrelatedParameters _lastParams;
        /// <summary>
        /// Active state recorded at the last graph invalidation. It lets a switch from active to
        /// inactive still trigger one invalidation.
        /// </summary>
        private bool _coordinateSystemWasActive;

        /// <summary>
        /// Data contract deserialization does not run constructors, so deserialized instances get
        /// their coordinate system and subscription in OnValuesDeserialized instead.
        /// </summary>
        public StereoSceneStorage(ISceneFilePaths filePaths, int dataLength)
            : base(filePaths, dataLength, 2, false)
        {
            CoordinateSystem = new CountedRef<CoordinateSystem3D>(new CoordinateSystem3D());
            CoordinateSystem.Value.PropertyChanged += CoordinateSystem_PropertyChanged;
            ComputationSettings settings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            _lastParams = settings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.Parameters;
        }

        /// <summary>
        /// Files without this member leave the property null after deserialization.
        /// OnValuesDeserialized then falls back to LegacyCoordinateSystemV2 or a new coordinate
        /// system.
        /// </summary>
        [DataMember(Name = "CoordinateSystemV3")]
        public CountedRef<CoordinateSystem3D> CoordinateSystem { get; private set; }

        public override DetachedSceneParameters? DetachedParameters
        {
            set
            {
                // The coordinate system receives the value before the base setter stores it.
                CoordinateSystem.Value.SetDetachedParameters(value);
                base.DetachedParameters = value;
            }
        }

        public override CalibrationType CalibrationType
        {
            get { return CalibrationType.Stereo; }
        }

        public override bool IsCoordinateSystemInAoi(Rectangle[] aois)
        {
            // One AOI per camera is required. Only the first two are passed to the coordinate
            // system check.
            if (aois.Length != CameraStorages.Count)
            {
                throw new InvalidOperationException("Number of AOIs must be the same as the number of cameras.");
            }
            return CoordinateSystem.Value.ArePointsInAois(aois[0], aois[1]);
        }

        public override void SetAoi(Rectangle[] aoi)
        {
            base.SetAoi(aoi);
            // The coordinate system receives the left and right AOI origins. The calibration
            // argument is null when no calibration is set yet.
            CoordinateSystem.Value.SetAoi(aoi[0].Location, aoi[1].Location, CameraCalibration?.Calibration);
        }

        public override void SetCalibration(CameraCalibration[] cameraCalibrations)
        {
            if (cameraCalibrations == null)
            {
                throw new ArgumentNullException("cameraCalibrations");
            }
            if (cameraCalibrations.Length != 1)
            {
                throw new ArgumentException("Only single camera calibration is support by StereoSceneStorage.");
            }
            if (!(cameraCalibrations[0] is StereoCameraCalibration))
            {
                throw new ArgumentException("Bad type of camera calibration.");
            }
            // Passing the same calibration object again is a no-op, so the coordinate system is
            // not reset needlessly.
            if (ReferenceEquals(CameraCalibration, cameraCalibrations[0]))
            {
                return;
            }
            CameraCalibration = cameraCalibrations[0];
            CoordinateSystem.Value.SetStereoCameraCalibration(CameraCalibration?.Calibration);
        }

        protected override void UpdateLastShownFramesInternal(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames)
        {
            base.UpdateLastShownFramesInternal(sceneFrames);
            // Frames 0 and 1 become the coordinate system's left and right reference frames, so
            // the list must hold at least two entries.
            CoordinateSystem.Value.SetLeftReferenceFrame(sceneFrames[0]);
            CoordinateSystem.Value.SetRightReferenceFrame(sceneFrames[1]);
        }

        internal override ISceneDataComputer CreateSceneComputer(IReadOnlyList<CountedRef<CameraFrameData>> refFrameData, IReadOnlyList<RangeD> tempRanges, IMeasuredData measuredData, IPointFilter pointFilter, bool applyMeasurementCalibration)
        {
            ReferenceTrackedData leftReference = CameraStorages[0].ReferenceData;
            ReferenceTrackedData rightReference = CameraStorages[1].ReferenceData;
            // CameraCalibration must be set before this call, because its Calibration is
            // dereferenced. The extensometer calibration is passed only when
            // applyMeasurementCalibration is true.
            return new StereoDataComputer(leftReference, rightReference, CoordinateSystem, refFrameData[0], refFrameData[1], CameraCalibration.Calibration, measuredData, pointFilter, applyMeasurementCalibration ? ExtensometerCalibration : null, DetachedParameters);
        }

        internal override ISceneDataPostProcessor CreateScenePostProcessor(MeasuredData measuredData, IPointFilter pointFilter, int referenceIndex, bool applyMeasurementCalibration)
        {
            // Only the left camera's reference data is passed, together with the left and right
            // image data at referenceIndex.
            ReferenceTrackedData reference = CameraStorages[0].ReferenceData;
            ImageTrackedData leftImageData = CameraStorages[0].ComputedImageData[referenceIndex];
            ImageTrackedData rightImageData = CameraStorages[1].ComputedImageData[referenceIndex];
            return new StereoDataPostProcessor(reference, leftImageData, rightImageData, CoordinateSystem, CameraCalibration.Calibration, measuredData, pointFilter, applyMeasurementCalibration ? ExtensometerCalibration : null);
        }

        public void DefineCoordinateSystemByPoints(string[] names, DoublePoint[] pointsMm, DoublePoint[] leftPointsPx, DoublePoint[] rightPointsPx)
        {
            // Defining by points needs the stereo calibration, so the call is rejected until one
            // is set.
            if (CameraCalibration == null)
            {
                throw new InvalidOperationException("CameraCalibration cannot be null at this point!");
            }
            CoordinateSystem.Value.DefineByPoints(names, pointsMm, leftPointsPx, rightPointsPx);
        }

        internal override void SetValuesOnDeserialized(ISceneFilePaths filePaths, Rectangle[] aois, int dataCount, int referenceIndex)
        {
            // Restores runtime state that serialization does not carry: the aggregator, the
            // current correlation parameters, the AOIs and then the calibration, before the base
            // class finishes.
            InitReferenceDataAggregator();
            ComputationSettings settings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            _lastParams = settings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.Parameters;
            CurrentAois = aois;
            StereoCameraCalibration calibration = null;
            // Only a positive file id loads a calibration. Otherwise CameraCalibration and the
            // coordinate system's calibration are left untouched.
            if (XmlCalibrationFileId > 0)
            {
                try
                {
                    calibration = new StereoCameraCalibration(XmlCalibrationFileId, filePaths);
                    // Detection runs only while LegacyCalibrationCorrected is false. A repaired
                    // calibration is saved back over its XML file.
                    if (!LegacyCalibrationCorrected && calibration.DetectAndRepairAoiCalibration(aois))
                    {
                        string calibrationPath = filePaths.GetCameraCalibrationXmlFilePath(XmlCalibrationFileId);
                        calibration.Save(calibrationPath);
                        Log.Warn("Invalid calibration detected at " + calibrationPath + ". A correction was applied!");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to load or repair calibration!", ex);
                }
                CameraCalibration = calibration;
                CoordinateSystem.Value.SetStereoCameraCalibration(CameraCalibration?.Calibration);
            }
            // Set even when no calibration was loaded, so later loads never run the repair check.
            LegacyCalibrationCorrected = true;
            base.SetValuesOnDeserialized(filePaths, aois, dataCount, referenceIndex);
        }

        protected override void LockCoordinateSystemIfNeeded()
        {
            // Only an enabled coordinate system is fixed. A disabled one stays unfixed.
            if (CoordinateSystem.Value.IsEnabled)
            {
                CoordinateSystem.Value.IsFixed = true;
            }
        }

        protected override DoublePoint[] ApplyCoordinateSystemIfNeeded(DoublePoint[] points)
        {
            // An inactive coordinate system returns the input array itself, unconverted.
            if (!CoordinateSystem.Value.IsActive)
            {
                return points;
            }
            return CoordinateSystem.Value.Convert(points);
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Null means the file had no CoordinateSystemV3 member. The legacy value is moved over
            // and then cleared.
            if (CoordinateSystem == null)
            {
                CoordinateSystem = LegacyCoordinateSystemV2 ?? new CountedRef<CoordinateSystem3D>(new CoordinateSystem3D());
                LegacyCoordinateSystemV2 = null;
            }
            CoordinateSystem.Value.SetDetachedParameters(DetachedParameters);
            // This subscription replaces the one the constructor makes for instances that are not
            // deserialized.
            CoordinateSystem.Value.PropertyChanged += CoordinateSystem_PropertyChanged;
        }

        private void RemoveCoordinateSystemIfAny()
        {
            // Nulling after disposal makes a second call do nothing.
            if (CoordinateSystem != null)
            {
                CoordinateSystem.Dispose();
                CoordinateSystem = null;
            }
        }

        protected override void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName name)
        {
            base.ComputationSettings_PropertyChanged(sender, name);
            // Only a change to the correlation parameters can affect the coordinate system's
            // transforms.
            if (name != ComputationSettingPropertyName.CorrelationParameters)
            {
                return;
            }
            CorrelatedParameters parameters = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>().CorrelationParameters.CorrelationBetweenStereoCamerasParameters.Parameters;
            if (parameters != _lastParams)
            {
                CoordinateSystem.Value.InvalidateXforms();
            }
            // Stored on every correlation change, so the next comparison uses the latest value.
            _lastParams = parameters;
        }

        private void CoordinateSystem_PropertyChanged(object sender, CoordSystem3DPropertyName name)
        {
            CoordinateSystem3D coordinateSystem = CoordinateSystem.Value;
            // When a coordinate system defined by custom points is disabled, its points are kept
            // as point probes in the reference data and then cleared from the coordinate system.
            if (name == CoordSystem3DPropertyName.IsEnabled && !coordinateSystem.IsEnabled && coordinateSystem.IsDefinedByCustomPoints)
            {
                CoordinateSystem3DCustomPoints customPoints = coordinateSystem.CustomPoints;
                ReferenceTrackedData leftReference = CameraStorages[0].ReferenceData;
                ReferenceTrackedData rightReference = CameraStorages[1].ReferenceData;
                // The left reference is marked as being in a complex operation for the whole batch
                // of additions.
                leftReference.SetComplexOperationInProgress(true);
                for (int i = 0; i < customPoints.Names.Length; i++)
                {
                    ReferencePrimitiveBase primitive = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { customPoints.LeftPointsPx[i] });
                    primitive.Name = customPoints.Names[i];
                    leftReference.AddPrimitive(primitive);
                    // The index is looked up by name after adding. The right reference's probe at
                    // that index is then moved to the matching right pixel position. With points
                    // "A" and "B", A is added on the left and the right probe at A's index gets
                    // RightPointsPx[0], then the same happens for B with RightPointsPx[1].
                    int primitiveIndex = leftReference.GetPrimitiveIndexFromName(PrimitiveType.PointProbe, primitive.Name);
                    rightReference.ChangeProbe(PrimitiveType.PointProbe, primitiveIndex, customPoints.RightPointsPx[i]);
                }
                leftReference.SetComplexOperationInProgress(false);
                coordinateSystem.ClearCustomPoints();
            }
            if (name == CoordSystem3DPropertyName.IsEnabled || name == CoordSystem3DPropertyName.PointCoordinates)
            {
                // Invalidates while active, or when activity differs from the last recorded state.
                // Going from active to inactive invalidates once, and staying inactive does
                // nothing.
                if (coordinateSystem.IsActive || coordinateSystem.IsActive != _coordinateSystemWasActive)
                {
                    // Runs only when ComputedData exists and every entry is null. The recorded
                    // state is updated only in that case.
                    if (ComputedData != null && ComputedData.All(item => item == null))
                    {
                        InvalidateGraphData();
                        _coordinateSystemWasActive = coordinateSystem.IsActive;
                    }
                }
            }
        }

        public override void Dispose()
        {
            // The coordinate system is disposed before the base class disposes its own state.
            RemoveCoordinateSystemIfAny();
            base.Dispose();
        }
    }
}
