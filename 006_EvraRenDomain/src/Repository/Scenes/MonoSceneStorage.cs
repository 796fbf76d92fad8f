/*
 * Scene storage for a single camera, with one coordinate system per plane. It keeps its handler
 * attached to the first coordinate system of the selected plane and moves that subscription
 * whenever the selected plane changes. A change to that system's point coordinates triggers
 * refreshes of the mapping and the measuring data. Computers and post-processors are built from
 * camera 0 data and the selected system. Reference points are converted to mm through the same
 * system, with an optional extensometer correction. After deserialization, legacy fields are
 * migrated into the plane array and the constructor's event wiring is repeated.
 */
using System;
using System.Collections.Generic;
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
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Scenes
{
    /// <summary>
    /// The class providing information about unique measuring computation.
    /// </summary>
    [DataContract]
    public sealed class MonoSceneStorage : MonoSceneStorageBase
    {
        #region Legacy V3 serialized members

        /// <summary>
        /// Legacy fields are only read during deserialization. OnValuesDeserialized moves them into
        /// current members and sets them to null, and EmitDefaultValue = false keeps null ones out
        /// of newly written data.
        /// </summary>
        [DataMember(Name = "CoordinateSystem", EmitDefaultValue = false)]
        private CoordinateSystem2D _legacyCoordinateSystem;

        [DataMember(Name = "CoordinateSystemV2", EmitDefaultValue = false)]
        private CoordinateSystem2D _legacyCoordinateSystemV2;

        /// <summary>
        /// Holds one counted reference per camera slot; its values are copied by index into plane
        /// 0's coordinate systems.
        /// </summary>
        [DataMember(Name = "CoordinateSystemsV2", EmitDefaultValue = false)]
        private CountedRef<CoordinateSystem2D>[] _legacyCoordinateSystemsV3;

        [DataMember(Name = "ThermalCalibration", EmitDefaultValue = false)]
        private ThermalCalibration _legacyThermalCalibration;

        #endregion

        /// <summary>
        /// The same handler wiring is repeated in OnValuesDeserialized, because DataContract
        /// deserialization does not run this constructor.
        /// </summary>
        public MonoSceneStorage(ISceneFilePaths filePaths, int dataLength, bool coordinateSystemShown)
            : base(filePaths, dataLength, 1, coordinateSystemShown)
        {
            this.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            this.CoordinateSystemsForSelectedPlane[0].PropertyChanged += CoordinateSystem_PropertyChanged;

            PostInitReferenceData();
        }

        /// <summary>
        /// Get the type of the calibration.
        /// </summary>
        public override CalibrationType CalibrationType
        {
            get { return CalibrationType.Mono; }
        }

        /// <summary>
        /// Set the calibration.
        /// </summary>
        /// <param name="cameraCalibrations">The mono calibration, only one calibration is supply with this method.</param>
        public override void SetCalibration(CameraCalibration[] cameraCalibrations)
        {
            if (cameraCalibrations == null)
            {
                throw new ArgumentNullException("cameraCalibrations");
            }
            if (cameraCalibrations.Length != 1)
            {
                throw new ArgumentException("Only single camera calibration is support by MonoSceneStorage.");
            }
            if ((cameraCalibrations[0] is MonoCameraCalibration) == false)
            {
                throw new ArgumentException("Bad type of camera calibration.");
            }

            // Every plane's first coordinate system gets the same mono calibration, and the
            // selected plane's system is set explicitly as well.
            CoordinateSystemPlanes.ForEach(plane =>
            {
                plane.CoordinateSystems[0].CameraCalibration = (MonoCameraCalibration)cameraCalibrations[0];
            });
            this.CoordinateSystemsForSelectedPlane[0].CameraCalibration = (MonoCameraCalibration)cameraCalibrations[0];
        }

        /// <summary>
        /// Create the scene data computer to compute all needed data based on source camera data and tempRanges.
        /// </summary>
        internal override ISceneDataComputer CreateSceneComputer(IReadOnlyList<CountedRef<CameraFrameData>> refFrameData,
            IReadOnlyList<RangeD> tempRanges, IMeasuredData measuredData, IPointFilter pointFilter, bool applyMeasurementCalibration)
        {
            if (tempRanges == null)
            {
                throw new ArgumentNullException("tempRanges");
            }
            // Exactly one temperature range is accepted, matching the single camera whose data is
            // passed at index 0.
            if (tempRanges.Count != 1)
            {
                throw new ArgumentException("tempRanges");
            }

            // The extensometer calibration is passed only when applyMeasurementCalibration is
            // true, and null otherwise.
            return new MonoDataComputer(CameraStorages[0].ReferenceData,
                CoordinateSystemsForSelectedPlane[0], refFrameData[0], tempRanges[0],
                measuredData, pointFilter, applyMeasurementCalibration ? ExtensometerCalibration : null, ThermalCalibration, DetachedParameters);
        }

        internal override ISceneDataPostProcessor CreateScenePostProcessor(MeasuredData measuredData, IPointFilter pointFilter, int referenceIndex, bool applyMeasurementCalibration)
        {
            ReferenceTrackedData referenceTrackedData = this.CameraStorages[0].ReferenceData;
            // referenceIndex selects which of camera 0's computed image frames is post-processed.
            ImageTrackedData computedTrackedData = this.CameraStorages[0].ComputedImageData[referenceIndex];


            return new MonoDataPostProcessor(referenceTrackedData, computedTrackedData, CoordinateSystemsForSelectedPlane[0], measuredData, pointFilter, applyMeasurementCalibration ? ExtensometerCalibration : null);
        }

        #region Protected members

        protected override RealTrackedData ComputeRealData(ReferenceTrackedData[] imageData)
        {
            // Starts as a copy of camera 0's image primitives, so the result is still in pixels at
            // this point.
            RealTrackedData newComputedData = new RealTrackedData(imageData[0], DeformedPrimitiveCategory.CopiedImagePrimitive);

            DoublePoint[] pts = newComputedData.GetAllPoints();
            //Real data are supposed to be relative to current coordinate system.

            if (CoordinateSystemsForSelectedPlane[0] != null)
            {
                // The px to mm conversion uses the selected plane's first coordinate system; if
                // that system is null, the points stay in pixels.
                DoublePoint[] ptsMm = CoordinateSystemsForSelectedPlane[0].ConvertPxToMm(pts);

                if (ExtensometerCalibration != null)
                {
                    // correct the Real data
                    ptsMm = ptsMm.Select(pt => ExtensometerCalibration.CorrectPoint(pt)).ToArray();
                }
                // Writes the converted points back in the order GetAllPoints returned them.
                newComputedData.UpdateAllPoints(ptsMm);
            }

            return newComputedData;
        }

        protected override void PostInitReferenceData()
        {
            const CameraStorageComputationObjects objectsToCompute = CameraStorageComputationObjects.MarkerDetector | CameraStorageComputationObjects.NeckTrackerInitializer | CameraStorageComputationObjects.PatternQualityEvaluator;

            CameraStorage cameraStorage = (CameraStorage)this.CameraStorages[0];
            // The decorator looks up the selected plane on every call, so converters used by the
            // camera storage follow plane changes without being replaced.
            cameraStorage.Initialize(new PointConverterDecorator(this),
                HelperConstantProvider, objectsToCompute);
            cameraStorage.ReferenceData.DataChanged += ReferenceData_DataChanged;
            cameraStorage.ImageMeasuringData.DataChanged += MeasuringData_DataChanged;
        }

        /// <summary>
        /// Position locking is applied to the first system of every plane and to the selected
        /// plane's system.
        /// </summary>
        protected override void LockCoordinateSystemIfNeeded()
        {
            CoordinateSystemPlanes.ForEach(plane =>
            {
                plane.CoordinateSystems[0].PositionLocked = true;
            });
            CoordinateSystemsForSelectedPlane[0].PositionLocked = true;
        }
        #endregion

        #region Private methods

        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            // Only changes to point coordinates affect mapping and measuring data; every other
            // property change is ignored.
            if (name != CoordinateSystem2DPropertyName.PointCoordinates)
            {
                return;
            }

            if (ComputedData != null)
            {
                // The coordinate mapping and the graph data are refreshed only when ComputedData
                // exists and no frame has been computed yet. The measuring data is updated in
                // every case.
                if (ComputedData.All(item => item == null))
                {
                    CameraStorages[0].ReferenceData.RefreshCoordinateMapping();
                    InvalidateGraphData();
                }
            }
            UpdateMeasuringData();
        }

        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            // Moves the subscription so that only the selected plane's system raises coordinate
            // updates here.
            attrs.oldValue.CoordinateSystems[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
            attrs.newValue.CoordinateSystems[0].PropertyChanged += CoordinateSystem_PropertyChanged;

            // Forces the same refresh as a point-coordinate change, since the new plane may map
            // pixels differently.
            CoordinateSystem_PropertyChanged(sender, CoordinateSystem2DPropertyName.PointCoordinates);
        }
        #endregion

        #region Serialization

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (_legacyThermalCalibration != null)
            {
                this.ThermalCalibration = _legacyThermalCalibration;
                _legacyThermalCalibration = null;
            }

            // A missing plane array marks older data. One plane at 0 is built with one coordinate
            // system slot per camera storage and filled from the first legacy field present:
            // CoordinateSystem, then CoordinateSystemV2, then CoordinateSystemsV2. If none is
            // present, a locked default system is used.
            if (CoordinateSystemPlanes == null)
            {
                CoordinateSystemPlanes = new CoordinateSystem2DPlane[1];
                CoordinateSystemPlanes[0] = new CoordinateSystem2DPlane(0d, this.CameraStorages.Count);

                if (_legacyCoordinateSystem != null)
                {
                    CoordinateSystemPlanes[0].CoordinateSystems[0] = _legacyCoordinateSystem;
                    _legacyCoordinateSystem = null;
                }
                else if (_legacyCoordinateSystemV2 != null)
                {
                    CoordinateSystemPlanes[0].CoordinateSystems[0] = _legacyCoordinateSystemV2;
                    _legacyCoordinateSystemV2 = null;
                }
                else if (_legacyCoordinateSystemsV3 != null)
                {
                    for (int i = 0; i < _legacyCoordinateSystemsV3.Count(); i++)
                    {
                        CoordinateSystemPlanes[0].CoordinateSystems[i] = _legacyCoordinateSystemsV3[i].Value;
                    }
                }
                else
                {
                    CoordinateSystemPlanes[0].CoordinateSystems[0] = new CoordinateSystem2D(true) { PositionLocked = true };
                }
            }

            _currentCoordinateSystemsPlane = CoordinateSystemPlanes[0];
            this.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            this.CoordinateSystemsForSelectedPlane[0].PropertyChanged += CoordinateSystem_PropertyChanged;
        }
        #endregion

        #region Point converter

        /// <summary>
        /// Implements the pixel and millimetre conversions by forwarding each call to the first
        /// coordinate system of whichever plane is selected at call time.
        /// </summary>
        internal class PointConverterDecorator : IPxToMmPointConverter
        {
            private MonoSceneStorage _sceneStorage;

            public PointConverterDecorator(MonoSceneStorage sceneStorage)
            {
                _sceneStorage = sceneStorage;
            }

            #region IPxToMmPointConverter members

            public double DistanceMm
            {
                get { return _sceneStorage.CoordinateSystemsForSelectedPlane[0].DistanceMm; }
            }

            public double DistancePx
            {
                get { return _sceneStorage.CoordinateSystemsForSelectedPlane[0].DistancePx; }
            }

            public DoublePoint ConvertPxToMm(DoublePoint pointPx)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertPxToMm(pointPx);
            }

            public DoublePoint ConvertMmToPx(DoublePoint pointMm)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertMmToPx(pointMm);
            }

            public DoublePoint[] ConvertPxToMm(DoublePoint[] pointsPx)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertPxToMm(pointsPx);
            }

            public DoublePoint[] ConvertMmToPx(DoublePoint[] pointsMm)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertMmToPx(pointsMm);
            }

            public double ConvertMmToPx(double distance)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertMmToPx(distance);
            }

            public double ConvertPxToMm(double distance)
            {
                return _sceneStorage.CoordinateSystemsForSelectedPlane[0].ConvertPxToMm(distance);
            }

            #endregion
        }
        #endregion
    }
}
