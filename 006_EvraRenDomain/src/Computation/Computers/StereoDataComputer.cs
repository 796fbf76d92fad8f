/*
 * Computes 3D scene data from a left and right camera pair, first for the reference frames in the
 * constructor and then for each deformed frame pair passed to Compute. Correlators and chain-probe
 * trackers locate image points per camera and write them into the two ImageTrackedData objects.
 * Those points are triangulated, converted into the active coordinate system, and handed to the
 * base class, which rebuilds scene data, post-correlation data and stress values. The two image
 * data fields are replaced on every Compute, and correlation must run before the tensile trackers
 * so both write into the same fresh objects.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Drawing;

    using DigitalImageCorrelation.Calibrations;

    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Computation.Trackers;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.Primitives;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.DataTypes.TrackedData;
    using EvraRen.Domain.Repository;
    using EvraRen.Utilities;
    using EvraRen.Utilities.Contracts;
    using EvraRen.Utilities.DomainTools;

    class StereoDataComputer : SceneDataComputer, ISceneDataComputer, IDisposable
    {
        #region Private fields
        /// <summary>
        /// Copied from the constructor argument; this instance is the one that gets modified,
        /// cancelled and disposed here.
        /// </summary>
        private readonly CountedRef<CoordinateSystem3D> _coordinateSystem3D;

        /// <summary>
        /// Reference data for each camera, index 0 left and 1 right everywhere; the constructor
        /// rejects the same object for both.
        /// </summary>
        private readonly ReferenceTrackedData _leftReferenceData, _rightReferenceData;

        /// <summary>
        /// The grid correlator stays null when either camera lacks a grid area. Both correlators
        /// stay null if the constructor returns early because motion removal is inactive.
        /// </summary>
        private readonly SequenceCorrelator _correlator, _gridCorrelator;

        private readonly StereoTriangulator _stereoTriangulator;

        /// <summary>
        /// One tracker per left/right chain-probe pair; null after an early constructor return,
        /// hence the null-conditional calls in CancelAsync and Dispose.
        /// </summary>
        private readonly TensileTracker[] _tensileTrackers;

        /// <summary>
        /// Created with copied primitives in the constructor, but recreated with empty primitives
        /// at the start of each Compute.
        /// </summary>
        private ImageTrackedData _leftComputedImageData;

        private ImageTrackedData _rightComputedImageData;
        #endregion

        public StereoDataComputer(
            ReferenceTrackedData leftReferenceData,
            ReferenceTrackedData rightReferenceData,
            CountedRef<CoordinateSystem3D> coordinateSystem3D,
            CountedRef<CameraFrameData> leftRefFrame,
            CountedRef<CameraFrameData> rightRefFrame,
            CalibrationInfo cameraCalibration,
            IMeasuredData measuredData,
            IPointFilter pointFilter,
            IMeasurementCalibration measurementCalibration,
            DetachedSceneParameters? detachedParameters)
            : base(leftReferenceData, pointFilter, measurementCalibration)
        {
            LegacyContract.Requires<ArgumentNullException>(leftRefFrame != null, nameof(leftRefFrame));
            LegacyContract.Requires<ArgumentNullException>(rightRefFrame != null, nameof(rightRefFrame));
            LegacyContract.Requires<ArgumentNullException>(cameraCalibration != null, "stereoCameraCalibration");
            // coordinateSystem3D is not checked here, yet it is dereferenced just below.
            LegacyContract.Requires<ArgumentException>(leftReferenceData != rightReferenceData);

            _coordinateSystem3D = coordinateSystem3D.Copy();
            // An enabled system without custom points is marked fixed before any correlation or
            // conversion uses it.
            if (_coordinateSystem3D.Value.IsEnabled && _coordinateSystem3D.Value.CustomPoints == null)
            {
                _coordinateSystem3D.Value.IsFixed = true;
            }

            _leftReferenceData = leftReferenceData;
            _rightReferenceData = rightReferenceData;

            _leftComputedImageData = new ImageTrackedData(leftReferenceData, DeformedPrimitiveCategory.CopiedImagePrimitive);
            _rightComputedImageData = new ImageTrackedData(rightReferenceData, DeformedPrimitiveCategory.CopiedImagePrimitive);

            // Motion removal runs first because it stores keypoints on the image data just
            // created. If it reports inactive, construction stops: correlators, trackers and
            // triangulator stay null and no scene data is built, so every later Compute
            // invalidates the scene data.
            var excludableSystem = ComputeMotionRemovalSystem(initialCorrelation: true, leftFrame: leftRefFrame, rightFrame: rightRefFrame);
            if (excludableSystem?.IsActive == false)
            {
                excludableSystem.Dispose();
                return;
            }

            // One mapper instance is shared by both correlators.
            var mapper = InitializePointMapper(cameraCalibration: cameraCalibration);
            // Each initializer throws if its field is already set, and each writes its starting
            // points into the computed image data under its own primitive type.
            _correlator = InitializeCorrelator(leftRefFrame, rightRefFrame, mapper, detachedParameters);
            _gridCorrelator = InitializeGridCorrelator(leftRefFrame, rightRefFrame, mapper, detachedParameters);
            _tensileTrackers = InitializeTensileTrackers(leftRefFrame, rightRefFrame, cameraCalibration, detachedParameters?.TemplateSizeInTime);
            _stereoTriangulator = new StereoTriangulator(cameraCalibration);

            // The motion removal system, when active, is the target for conversion; otherwise the
            // stored coordinate system is used. The initial computation always counts as a
            // finished batch.
            ReinitializeSceneData(
                computedLocationsMm: GetPointsMmFromImageData(usedCoordinateSystem: excludableSystem ?? _coordinateSystem3D.Value),
                measurementTime: measuredData.ComputationTimestampSeconds,
                batchFinished: true);
            // Disposed only after the conversion above, which still uses it.
            excludableSystem?.Dispose();

            InitializePostCorrelationComputer(measuredData, true, null);
            UpdateComputedPostCorrelationData(computedImageData: new[] { _leftComputedImageData, _rightComputedImageData });
            UpdateStressValues(measuredData);
        }

        #region Initialization methods
        /// <summary>
        /// The maximum accepted triangulation error is read from global computation settings.
        /// </summary>
        private static PointMapper InitializePointMapper(CalibrationInfo cameraCalibration)
        {
            var computationSetings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            return PointMapper.Create3D(cameraCalibration.Cameras, computationSetings.CorrelationParameters.StereoCorrelationParameters.MaximumAcceptedTriangulationError);
        }

        private SequenceCorrelator InitializeCorrelator(CountedRef<CameraFrameData> leftRefFrame, CountedRef<CameraFrameData> rightRefFrame, PointMapper pointMapper, DetachedSceneParameters? detachedParameters)
        {
            if (_correlator != null)
            {
                throw new InvalidOperationException("Already initialized!");
            }

            // Only left-camera points are supplied and the right slot is null, yet results are
            // read for both cameras from ComputedImagePoints[0] and [1].
            var pointRegions = new[]
            {
                _leftReferenceData.GetCorrelablePoints(false, true),
                null
            };

            var estimates = _leftReferenceData.GetCorrelationEstimates(false);
            var correlator = new SequenceCorrelator(refPointsPx: pointRegions,
                                                    estimates: estimates,
                                                    refFrameData: new CountedRef<CameraFrameData>[] { leftRefFrame, rightRefFrame },
                                                    pointMapper: pointMapper,
                                                    detachedParams: detachedParameters);

            _leftComputedImageData.UpdateCorrelablePoints(correlator.ComputedImagePoints[0]);
            _rightComputedImageData.UpdateCorrelablePoints(correlator.ComputedImagePoints[1]);

            return correlator;
        }

        private SequenceCorrelator InitializeGridCorrelator(CountedRef<CameraFrameData> leftRefFrame, CountedRef<CameraFrameData> rightRefFrame, PointMapper pointMapper, DetachedSceneParameters? detachedParameters)
        {
            if (_gridCorrelator != null)
            {
                throw new InvalidOperationException("Already initialized!");
            }

            // Grid correlation needs a grid area in both cameras; returning null makes Compute and
            // UpdateStandardDeviations skip the grid steps.
            var leftGridArea = _leftReferenceData.GetGridArea();
            var rightGridArea = _rightReferenceData.GetGridArea();
            if (leftGridArea == null || rightGridArea == null)
            {
                return null;
            }

            var pointRegions = new[]
            {
                _leftReferenceData.GetCorrelablePoints(PrimitiveType.GridArea, true),
                null
            };

            var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();

            var estimates = _leftReferenceData.GetCorrelationEstimates(PrimitiveType.GridArea);
            DoublePoint[][][] externalBorders = null;
            DoublePoint[][][] internalBorders = null;   // may be used for holes

            // With clipping enabled, each camera's included polygons become external borders and
            // excluded polygons internal borders, indexed 0 left and 1 right. Otherwise both stay
            // null.
            if (computationSettings.FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                externalBorders = new DoublePoint[2][][];
                externalBorders[0] = leftGridArea.IncludedPolygons.Select((item) => item.Vertices.ToArray()).ToArray();
                externalBorders[1] = rightGridArea.IncludedPolygons.Select((item) => item.Vertices.ToArray()).ToArray();

                internalBorders = new DoublePoint[2][][];
                internalBorders[0] = leftGridArea.ExcludedPolygons.Select((item) => item.Vertices.ToArray()).ToArray();
                internalBorders[1] = rightGridArea.ExcludedPolygons.Select((item) => item.Vertices.ToArray()).ToArray();
            }

            var correlator = new SequenceCorrelator(refPointsPx: pointRegions,
                                                    estimates: estimates,
                                                    refFrameData: new CountedRef<CameraFrameData>[] { leftRefFrame, rightRefFrame },
                                                    pointMapper: pointMapper,
                                                    detachedParams: detachedParameters,
                                                    includedTemplateBoundaries: externalBorders,
                                                    excludedTemplateBoundaries: internalBorders);

            // Grid results are stored under GridArea, separate from the general correlable points.
            _leftComputedImageData.UpdateCorrelablePoints(correlator.ComputedImagePoints[0], PrimitiveType.GridArea);
            _rightComputedImageData.UpdateCorrelablePoints(correlator.ComputedImagePoints[1], PrimitiveType.GridArea);

            return correlator;
        }

        private TensileTracker[] InitializeTensileTrackers(CountedRef<CameraFrameData> leftRefFrame, CountedRef<CameraFrameData> rightRefFrame, CalibrationInfo cameraCalibration, Size? customTemplateSize)
        {
            if (_tensileTrackers != null)
            {
                throw new InvalidOperationException("Already initialized!");
            }

            var leftChainProbes = _leftReferenceData.GetChainProbes();
            var rightChainProbes = _rightReferenceData.GetChainProbes();
            var refFrameData = new[] { leftRefFrame, rightRefFrame };

            // The starting ChainProbe points are the dividers of all probes, flattened in probe
            // order.
            _leftComputedImageData.UpdateCorrelablePoints(leftChainProbes.SelectMany(item => item.Dividers).ToArray(), PrimitiveType.ChainProbe);
            _rightComputedImageData.UpdateCorrelablePoints(rightChainProbes.SelectMany(item => item.Dividers).ToArray(), PrimitiveType.ChainProbe);
            // Zip pairs probes by index and stops at the shorter list. For example, 3 left and 2
            // right probes give 2 trackers, although all 3 left probes' dividers were added above.
            return leftChainProbes.Zip(rightChainProbes, (leftChainProbe, rightChainProbe) =>
            {
                return new TensileTracker(
                                    stereoCalibration: cameraCalibration,
                                    refFrameData: refFrameData,
                                    chainProbes: new ReferenceChainProbe[]
                                    {
                                        leftChainProbe,
                                        rightChainProbe
                                    },
                                    customTemplateSize: customTemplateSize);
            }).ToArray();
        }
        #endregion

        /// <summary>
        /// Each read builds a new wrapper around the current image data objects and the base class
        /// scene data.
        /// </summary>
        public SceneComputedData SceneComputedData
        {
            get
            {
                return new SceneComputedData(
                    imageData: new[] { _leftComputedImageData, _rightComputedImageData },
                    sceneData: ComputedSceneData);
            }
        }

        private DoublePoint[] GetPointsMmFromImageData(CoordinateSystem3D usedCoordinateSystem)
        {
            // Points are taken from both cameras with the same argument, and triangulation
            // receives them together as a left/right pair.
            var pointsLeft = _leftComputedImageData.GetAllPoints(false);
            var pointsRight = _rightComputedImageData.GetAllPoints(false);
            var points3d = _stereoTriangulator.Triangulate(new[] { pointsLeft, pointsRight });
            return usedCoordinateSystem.Convert(points3d);
        }

        public void Compute(IList<CountedRef<CameraFrameData>> defFrameData, MeasuredData measuredData, bool batchFinished)
        {
            // Exactly two frames are required: index 0 left, index 1 right.
            if (defFrameData == null || defFrameData.Count != 2)
            {
                throw new ArgumentException(nameof(defFrameData));
            }

            // New objects replace the previous ones, so a SceneComputedData obtained earlier keeps
            // referring to the old instances.
            _leftComputedImageData = new ImageTrackedData(_leftReferenceData, DeformedPrimitiveCategory.EmptyImagePrimitive);
            _rightComputedImageData = new ImageTrackedData(_rightReferenceData, DeformedPrimitiveCategory.EmptyImagePrimitive);

            // A missing frame, or a constructor that stopped early and left _correlator null,
            // yields invalidated scene data.
            if (defFrameData[0] == null || defFrameData[1] == null || _correlator == null)
            {
                InvalidateSceneData();
                return;
            }

            // Runs after the image data is recreated, so the keypoints land on the new objects. An
            // inactive result invalidates the scene data and is disposed at once.
            var excludableSystem = ComputeMotionRemovalSystem(initialCorrelation: false, leftFrame: defFrameData[0], rightFrame: defFrameData[1]);
            if (excludableSystem?.IsActive == false)
            {
                InvalidateSceneData();
                excludableSystem.Dispose();
                return;
            }

            // Correlation comes before the trackers, which add their ChainProbe points to the same
            // image data.
            ComputeCorrelablePoints(defFrameData);
            ComputeTensileTrackedPoints(defFrameData);

            ReinitializeSceneData(
                computedLocationsMm: GetPointsMmFromImageData(usedCoordinateSystem: excludableSystem ?? _coordinateSystem3D.Value),
                measurementTime: measuredData.ComputationTimestampSeconds,
                batchFinished: batchFinished);
            // Disposed only after the conversion has used it.
            excludableSystem?.Dispose();

            // Writes the correlators' deviations into the scene data that was just rebuilt.
            UpdateStandardDeviations();
            RecomputePostCorrelationData(measuredData);
            UpdateComputedPostCorrelationData(computedImageData: new[] { _leftComputedImageData, _rightComputedImageData });
            UpdateStressValues(measuredData);
        }

        /// <summary>
        /// Returns null when motion removal is off. Otherwise it correlates the keypoints in time,
        /// attaches the left and right keypoints to the current image data, and returns a system
        /// that the caller must dispose.
        /// </summary>
        private CoordinateSystem3D ComputeMotionRemovalSystem(bool initialCorrelation, CountedRef<CameraFrameData> leftFrame, CountedRef<CameraFrameData> rightFrame)
        {
            if (!_coordinateSystem3D.Value.IsMotionRemovalActive)
            {
                return null;
            }

            var excludable = _coordinateSystem3D.Value.CorrelatePointsInTime(initialCorrelation, leftFrame, rightFrame);
            _leftComputedImageData.MotionRemovalSystem = excludable.Keypoints.Left;
            _rightComputedImageData.MotionRemovalSystem = excludable.Keypoints.Right;
            return excludable;
        }

        private void ComputeCorrelablePoints(IList<CountedRef<CameraFrameData>> defFrameData)
        {
            // Correlation has to preceed triangulation, since the form in which correlation expects results 
            // has to be maintained throughout the triangulation
            _correlator.Correlate(defFrameData);
            // Results overwrite the general correlable points in the image data that Compute just
            // recreated.
            _leftComputedImageData.UpdateCorrelablePoints(_correlator.ComputedImagePoints[0]);
            _rightComputedImageData.UpdateCorrelablePoints(_correlator.ComputedImagePoints[1]);

            if (_gridCorrelator != null)
            {
                // Grid correlation runs on the same frame pair, and its results are kept under
                // GridArea.
                _gridCorrelator.Correlate(defFrameData);
                _leftComputedImageData.UpdateCorrelablePoints(_gridCorrelator.ComputedImagePoints[0], PrimitiveType.GridArea);
                _rightComputedImageData.UpdateCorrelablePoints(_gridCorrelator.ComputedImagePoints[1], PrimitiveType.GridArea);
            }
        }

        // certainty is, that this is called after ComputeCorrelablePoints
        private void ComputeTensileTrackedPoints(IList<CountedRef<CameraFrameData>> defFrameData)
        {
            // Every tracker processes the same frame pair. Results are then flattened per camera
            // in tracker order, matching the divider order used at initialization.
            _tensileTrackers.ForEach(item => item.Compute(defFrameData));

            var leftPoints = _tensileTrackers.SelectMany(item => item.ComputedImagePoints[0]).ToArray();
            _leftComputedImageData.UpdateCorrelablePoints(leftPoints, PrimitiveType.ChainProbe);

            var rightPoints = _tensileTrackers.SelectMany(item => item.ComputedImagePoints[1]).ToArray();
            _rightComputedImageData.UpdateCorrelablePoints(rightPoints, PrimitiveType.ChainProbe);
        }

        /// <summary>
        /// General deviations are written first, then grid deviations under GridArea when a grid
        /// correlator exists.
        /// </summary>
        private void UpdateStandardDeviations()
        {
            ComputedSceneData.UpdateStandardDeviations(_correlator.StandardDeviations);

            if (_gridCorrelator != null)
            {
                ComputedSceneData.UpdateStandardDeviations(_gridCorrelator.StandardDeviations, PrimitiveType.GridArea);
            }
        }

        /// <summary>
        /// Forwards cancellation to each component that exists; correlators and trackers may be
        /// null after an early constructor return.
        /// </summary>
        public void CancelAsync()
        {
            _coordinateSystem3D.Value.CancelAsync();
            _correlator?.CancelAsync();
            _gridCorrelator?.CancelAsync();
            _tensileTrackers?.ForEach(item => item.CancelAsync());
        }

        /// <summary>
        /// Declared with new, so it hides the base Dispose; because the class lists IDisposable
        /// again, calls through that interface reach this method. It releases the copied coordinate
        /// system and any correlators and trackers that were created.
        /// </summary>
        public new void Dispose()
        {
            _coordinateSystem3D.Dispose();
            _correlator?.Dispose();
            _gridCorrelator?.Dispose();
            _tensileTrackers?.ForEach(item => item.Dispose());
        }
    }
}
