/*
 * Tracks one camera's frames against a reference frame and turns the results into scene data in
 * millimetres, including temperatures, extensions and crack-tip positions. The constructor builds
 * every correlator, tracker and detector from the reference info. It then runs width, DCB and CT
 * crack detection on the reference frame, so the first scene state already holds these results.
 * Each Compute call starts from empty pixel-space image data and fills it in a fixed order:
 * rigid-body correlation, point/grid/PIV correlation, tensile trackers, edges, widths, DCB cracks,
 * then motion removal. Only after that are the points converted to millimetres and the
 * post-correlation, stress, temperature and CT crack steps run. The pixel results live in
 * _computedImageData and the millimetre results in the base class's ComputedSceneData; most steps
 * read or write both.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;

using EvraRen.Utilities;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Single-camera computer: every correlator result is read at index 0 and Compute rejects any
    /// frame list whose count is not exactly one.
    /// </summary>
    internal class MonoDataComputer : SceneDataComputer, ISceneDataComputer, IDisposable
    {
        readonly CoordinateSystem2D _coordinateSystem;
        /// <summary>
        /// Reference primitives that decide which correlators, trackers and detectors exist and
        /// which points each one tracks.
        /// </summary>
        readonly ReferenceTrackedData _referenceInfo;
        /// <summary>
        /// When null, temperature mapping and the extension values derived from it are skipped
        /// entirely.
        /// </summary>
        readonly RangeD _tempRange;
        /// <summary>
        /// When null, temperatures are still mapped but no thermal extensions are computed.
        /// </summary>
        readonly IThermalCalibration _thermalCalibration;

        /// <summary>
        /// Both this and _rigidCorrelatorPx are created only when motion removal is active;
        /// otherwise both stay null and the motion-removal steps are no-ops.
        /// </summary>
        readonly MotionRemover _motionRemover;
        readonly MonoSequenceCorrelator _pointCorrelatorPx;
        /// <summary>
        /// Null when the reference has no grid area; every use is guarded by a null check.
        /// </summary>
        readonly MonoSequenceCorrelator _gridCorrelatorPx;
        /// <summary>
        /// Null when the reference has no PIV field; every use is guarded by a null check.
        /// </summary>
        readonly PivPointSequenceCorrelator _pivCorrelatorPx;
        readonly MonoSequenceCorrelator _rigidCorrelatorPx;
        /// <summary>
        /// One tracker per reference chain probe; the array may be empty but is never null.
        /// </summary>
        readonly TensileTracker[] _tensileTrackersPx;
        readonly WidthTracker _widthTrackerPx;
        readonly NeckTrackerInitializer _neckGaugeInitializer;
        /// <summary>
        /// Parallel to the reference crack probes: entries for probes with another detection method
        /// stay null. The whole array is null when there are no crack probes.
        /// </summary>
        readonly DcbCrackDetector[] _dcbCrackDetectors;
        /// <summary>
        /// Parallel to the reference crack probes with null gaps for non-CT probes. The array
        /// itself is null when there are no crack probes or no grid area.
        /// </summary>
        readonly CtCrackDetector[] _ctCrackDetectors;
        /// <summary>
        /// Same indexing and null rules as _ctCrackDetectors; each manager drives the
        /// post-correlation values of one CT strain-field probe.
        /// </summary>
        readonly PostCorrelationCrackProbeManager[] _ctCrackProbeManagers;

        /// <summary>
        /// Temperatures from the first UpdateTemperatureData call made with a thermal calibration,
        /// which is the constructor's reference-frame call. Later frames are compared against this
        /// baseline.
        /// </summary>
        double?[] _referenceTemperatures;

        /// <summary>
        /// Pixel-space results for the current frame. The constructor seeds it from the reference
        /// primitives and each Compute replaces it with an empty instance before refilling it.
        /// </summary>
        ImageTrackedData _computedImageData;

        public MonoDataComputer(ReferenceTrackedData refInfo, CoordinateSystem2D coordinateSystem,
            CountedRef<CameraFrameData> refFrame, RangeD tempRange, IMeasuredData measuredData,
            IPointFilter pointFilter, IMeasurementCalibration measurementCalibration,
            IThermalCalibration thermalCalibration, DetachedSceneParameters? detachedParameters) : base(refInfo, pointFilter, measurementCalibration)
        {
            if (coordinateSystem is null) throw new ArgumentNullException(nameof(coordinateSystem));
            if (refFrame is null) throw new ArgumentNullException(nameof(refFrame));
            if (measuredData is null) throw new ArgumentNullException(nameof(measuredData));

            _coordinateSystem = coordinateSystem;
            // Locked before any pixel-to-millimetre conversion in this instance uses the
            // coordinate system.
            _coordinateSystem.PositionLocked = true;

            _referenceInfo = refInfo;
            _tempRange = tempRange;
            _thermalCalibration = thermalCalibration;

            // Starts from copied reference primitives rather than empty ones, so the width and
            // crack initialisers below work on the reference-state geometry.
            _computedImageData = new ImageTrackedData(refInfo, DeformedPrimitiveCategory.CopiedImagePrimitive);


            // The rigid-surface points feed both the rigid correlator and the motion remover, so
            // both are built from the same array.
            if (refInfo.IsMotionRemovalActive)
            {
                DoublePoint[] rigidCorrelablePoints = refInfo.GetCorrelablePoints(PrimitiveType.RigidSurface, false);
                _rigidCorrelatorPx = new MonoSequenceCorrelator(refFrame, rigidCorrelablePoints, detachedParameters?.TemplateSizeInTime);
                _motionRemover = new MotionRemover(rigidCorrelablePoints);
            }
            DoublePoint[] correlablePointsPx = refInfo.GetCorrelablePoints(false, false);
            _pointCorrelatorPx = new MonoSequenceCorrelator(refFrame, correlablePointsPx, detachedParameters?.TemplateSizeInTime);

            _gridCorrelatorPx = InitializeGridCorrelator(refFrame, detachedParameters?.TemplateSizeInTime);

            _pivCorrelatorPx = InitializePivCorrelator(refFrame, detachedParameters?.TemplateSizeInTime);

            _tensileTrackersPx = InitializeTensileTrackers(refFrame, detachedParameters?.TemplateSizeInTime);

            // Besides creating the tracker, this call tracks the widths on the reference frame and
            // writes them into _computedImageData.
            _widthTrackerPx = InitializeWidthTracker(refFrame, detachedParameters?.TemplateSizeWidth);
            // Detection here writes crack ends into ComputedSceneData, which already exists at
            // this point because it comes from the base constructor.
            _dcbCrackDetectors = InitializeDcbCrackDetectors(refFrame);
            _neckGaugeInitializer = new NeckTrackerInitializer();
            // Builds the initial millimetre scene from every pixel point of the reference-state
            // image data, with the final flag passed as true.
            ReinitializeSceneData(GetPointsMmFromImageData(), measuredData.ComputationTimestampSeconds, true);

            // Must come before the UpdateComputedPostCorrelationData, UpdateStressValues and
            // UpdateTemperatureData calls below, which run in the same order as at the end of
            // Compute.
            InitializePostCorrelationComputer(measuredData, false, coordinateSystem);

            UpdateComputedPostCorrelationData(new[] { _computedImageData });
            UpdateStressValues(measuredData);
            UpdateTemperatureData(refFrame.Value);

            // Created last, after the image data has been handed to
            // UpdateComputedPostCorrelationData, mirroring Compute, where CT crack detection is
            // also the final step.
            _ctCrackDetectors = InitializeCtCrackDetectors();
            _ctCrackProbeManagers = InitializeCtCrackProbeManagers(measuredData);
        }

        /// <summary>
        /// Returns null when there is no grid area. The included and excluded polygons are passed
        /// only when the ClipTemplateToBoundaries setting is on; otherwise both stay null.
        /// </summary>
        MonoSequenceCorrelator InitializeGridCorrelator(CountedRef<CameraFrameData> refFrame, Size? customTemplateSize)
        {
            ReferenceGridArea? gridArea = _referenceInfo.GetGridArea();
            if (gridArea is null)
            {
                return null;
            }

            DoublePoint[] correlablePointsPx = _referenceInfo.GetCorrelablePoints(PrimitiveType.GridArea, false);

            DoublePoint[][] includedPolygonsOrNull = null;
            DoublePoint[][] excludedPolygonsOrNull = null;

            if (EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                includedPolygonsOrNull = gridArea.IncludedPolygons.Select(item => item.Vertices.ToArray()).ToArray();
                excludedPolygonsOrNull = gridArea.ExcludedPolygons.Select(item => item.Vertices.ToArray()).ToArray();
            }

            return new MonoSequenceCorrelator(refFrame, correlablePointsPx, customTemplateSize, includedPolygonsOrNull, excludedPolygonsOrNull);
        }

        /// <summary>
        /// Returns null without a PIV field. Unlike the grid correlator, only included polygons are
        /// ever passed, and only when clipping is enabled.
        /// </summary>
        PivPointSequenceCorrelator InitializePivCorrelator(CountedRef<CameraFrameData> refFrame, Size? customTemplateSize)
        {
            ReferencePivField? pivField = _referenceInfo.GetPivField();
            if (pivField is null)
            {
                return null;
            }

            DoublePoint[] correlablePointsPx = _referenceInfo.GetCorrelablePoints(PrimitiveType.PivField, false);

            DoublePoint[][] includedPolygonsOrNull = null;

            if (EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                includedPolygonsOrNull = pivField.IncludedPolygons.Select(item => item.Vertices.ToArray()).ToArray();
            }

            return new PivPointSequenceCorrelator(refFrame, correlablePointsPx, customTemplateSize, includedPolygonsOrNull);
        }

        /// <summary>
        /// Wraps the single coordinate system and reference frame in one-element arrays, the
        /// single-camera form of the tracker's inputs.
        /// </summary>
        TensileTracker[] InitializeTensileTrackers(CountedRef<CameraFrameData> refFrame, Size? customTemplateSize)
        {
            return _referenceInfo.GetChainProbes().Select(item => new TensileTracker(new[] { _coordinateSystem },
                new[] { refFrame }, item, customTemplateSize)).ToArray();
        }

        /// <summary>
        /// Tracks starting from the current width-tracked lines and stores the resulting lines
        /// back, so the reference state already contains measured widths.
        /// </summary>
        WidthTracker InitializeWidthTracker(CountedRef<CameraFrameData> refFrame, Size? customTemplateSize)
        {
            var widthTracker = new WidthTracker(_computedImageData.WidthLines, customTemplateSize);
            DoubleLine[][] resFin = widthTracker.TrackWidth(refFrame, _computedImageData.WidthTrackedLines);
            _computedImageData.UpdateWidthLines(resFin);
            return widthTracker;
        }

        /// <summary>
        /// Index i refers to the same probe in the reference, pixel and millimetre arrays. For
        /// example, probes [CtStrainField, DcbEdgeDisplacement] give [null, detector], and only
        /// probe 1 gets a crack end here. Returns null when there are no probes.
        /// </summary>
        DcbCrackDetector[] InitializeDcbCrackDetectors(CountedRef<CameraFrameData> refFrame)
        {
            ReferenceCrackProbe[] crackProbesRef = _referenceInfo.GetCrackProbes();
            if (crackProbesRef.Length == 0)
            {
                return null;
            }

            // Rigid-plane probes are handed to every DCB detector.
            ReferenceRigidPlaneProbe[] rigidPlaneProbes = _referenceInfo.GetRigidPlaneProbes();

            DeformedCrackProbe[] crackProbesPx = _computedImageData.GetCrackProbes();
            DeformedCrackProbe[] crackProbesMm = ComputedSceneData.GetCrackProbes();

            DcbCrackDetector[] detectors = new DcbCrackDetector[crackProbesRef.Length];

            for (int i = 0; i < detectors.Length; i++)
            {
                ReferenceCrackProbe refCrackProbe = crackProbesRef[i];

                if (refCrackProbe.DetectionMethod == CrackDetectionMethod.DcbEdgeDisplacement)
                {
                    DcbCrackDetector detector = new DcbCrackDetector(refFrame, refCrackProbe, rigidPlaneProbes);
                    DoublePoint point = detector.DetectCrack(refFrame);

                    crackProbesPx[i].CurrentCrackEnd = point;
                    // The millimetre crack end is the pixel result converted through the same
                    // coordinate system used for all other points.
                    crackProbesMm[i].CurrentCrackEnd = _coordinateSystem.ConvertPxToMm(point);

                    detectors[i] = detector;
                }
            }

            return detectors;
        }

        /// <summary>
        /// Strain-field detection reads the deformed grid area from the image data instead of a
        /// camera frame, so it needs that grid area to exist.
        /// </summary>
        CtCrackDetector[] InitializeCtCrackDetectors()
        {
            ReferenceCrackProbe[] crackProbesRef = _referenceInfo.GetCrackProbes();
            DeformedGridArea gridArea = _computedImageData.GetGridArea();

            if (crackProbesRef.Length == 0 || gridArea is null)
            {
                return null;
            }

            DeformedCrackProbe[] crackProbesPx = _computedImageData.GetCrackProbes();
            DeformedCrackProbe[] crackProbesMm = ComputedSceneData.GetCrackProbes();

            CtCrackDetector[] detectors = new CtCrackDetector[crackProbesRef.Length];

            for (int i = 0; i < detectors.Length; i++)
            {
                ReferenceCrackProbe refCrackProbe = crackProbesRef[i];

                if (refCrackProbe.DetectionMethod == CrackDetectionMethod.CtStrainField)
                {
                    CtCrackDetector detector = new CtCrackDetector(refCrackProbe);
                    DoublePoint point = detector.DetectCrack(gridArea);

                    crackProbesPx[i].CurrentCrackEnd = point;
                    crackProbesMm[i].CurrentCrackEnd = _coordinateSystem.ConvertPxToMm(point);

                    detectors[i] = detector;
                }
            }

            return detectors;
        }

        /// <summary>
        /// Each CT probe's manager is fed in the order Recompute, UpdateReferenceInfo,
        /// UpdateImageData, UpdateRealData, the same order ComputeCtCrack uses per frame. Returns
        /// null without crack probes or grid area.
        /// </summary>
        PostCorrelationCrackProbeManager[] InitializeCtCrackProbeManagers(IMeasuredData measuredData)
        {
            ReferenceCrackProbe[] crackProbesRef = _referenceInfo.GetCrackProbes();
            DeformedGridArea gridArea = _computedImageData.GetGridArea();

            if (crackProbesRef.Length == 0 || gridArea is null)
            {
                return null;
            }

            DeformedCrackProbe[] crackProbesPx = _computedImageData.GetCrackProbes();
            DeformedCrackProbe[] crackProbesMm = ComputedSceneData.GetCrackProbes();

            PostCorrelationCrackProbeManager[] probeManagers = new PostCorrelationCrackProbeManager[crackProbesRef.Length];

            for (int i = 0; i < probeManagers.Length; i++)
            {
                ReferenceCrackProbe refCrackProbe = crackProbesRef[i];

                if (refCrackProbe.DetectionMethod == CrackDetectionMethod.CtStrainField)
                {
                    DeformedCrackProbe deformedProbeMm = crackProbesMm[i];

                    PostCorrelationCrackProbeManager probeManager = new PostCorrelationCrackProbeManager(deformedProbeMm, refCrackProbe);
                    // Recompute works on the millimetre probe whose crack end was set by
                    // InitializeCtCrackDetectors just before this method runs.
                    probeManager.Recompute(deformedProbeMm, measuredData);
                    probeManager.UpdateReferenceInfo(refCrackProbe);
                    probeManager.UpdateImageData(crackProbesPx[i], null);
                    probeManager.UpdateRealData(deformedProbeMm);
                    probeManagers[i] = probeManager;
                }
            }

            return probeManagers;
        }

        /// <summary>
        /// Creates a new wrapper on each access around the single image data instance and the
        /// current millimetre scene data.
        /// </summary>
        public SceneComputedData SceneComputedData => new SceneComputedData(new[] { _computedImageData }, ComputedSceneData);

        /// <summary>
        /// Keeps the order of GetAllPoints, so the millimetre array lines up index for index with
        /// the pixel points.
        /// </summary>
        DoublePoint[] GetPointsMmFromImageData()
        {
            return _computedImageData.GetAllPoints().Select(pointPx => _coordinateSystem.ConvertPxToMm(pointPx)).ToArray();
        }

        /// <summary>
        /// Needs exactly one frame. A null frame leaves empty image data and invalidated scene
        /// data. An invalid motion-removal matrix stops the pipeline in the same way, before any
        /// other tracking runs.
        /// </summary>
        public void Compute(IList<CountedRef<CameraFrameData>> defFrameData, MeasuredData measuredData, bool batchFinished)
        {
            if (defFrameData == null || defFrameData.Count != 1)
            {
                throw new ArgumentException(nameof(defFrameData));
            }

            if (measuredData == null)
            {
                throw new ArgumentNullException(nameof(measuredData));
            }

            // A fresh empty instance means nothing from the previous frame survives if a later
            // step returns early.
            _computedImageData = new ImageTrackedData(_referenceInfo, DeformedPrimitiveCategory.EmptyImagePrimitive);

            if (defFrameData[0] is null)
            {
                InvalidateSceneData();
                return;
            }

            // A false result means the scene data is already invalidated, so the remaining steps
            // are skipped for this frame.
            if (!ComputeMotionRemovalMatrix(defFrameData)) return;

            ComputeCorrelablePoints(defFrameData);

            ComputeTensileTrackedPoints(defFrameData);

            ComputeEdges(defFrameData[0]);

            ComputeWidths(defFrameData[0]);

            ComputeDcbCrack(defFrameData[0]);

            // Runs after every pixel-space step, including DCB crack detection, and before
            // conversion to millimetres, so each point passes through the rigid-body transform.
            ApplyMotionRemoval();

            ReinitializeSceneData(GetPointsMmFromImageData(), measuredData.ComputationTimestampSeconds, batchFinished);

            UpdateStandardDeviations();

            RecomputePostCorrelationData(measuredData);

            UpdateComputedPostCorrelationData(new[] { _computedImageData });
            UpdateStressValues(measuredData);
            UpdateTemperatureData(defFrameData[0].Value);

            // Runs after the post-correlation updates and reads the grid area from the freshly
            // computed image data.
            ComputeCtCrack(measuredData);
        }

        /// <summary>
        /// Returns true when motion removal is not configured. If the rigid-body matrix is invalid,
        /// the PIV correlator switches its reference to the current frame. The image data is also
        /// replaced by an empty instance holding a default matrix, the scene is invalidated and the
        /// method returns false.
        /// </summary>
        bool ComputeMotionRemovalMatrix(IList<CountedRef<CameraFrameData>> defFrameData)
        {
            if (_rigidCorrelatorPx != null && _motionRemover != null)
            {
                _rigidCorrelatorPx.Correlate(defFrameData);
                DoublePoint[] rigidComputedPointsPx = _rigidCorrelatorPx.ComputedImagePoints[0];
                // The rigid-surface points are stored before the validity check, but on failure
                // the whole image data is replaced anyway.
                _computedImageData.UpdateCorrelablePoints(rigidComputedPointsPx, PrimitiveType.RigidSurface);

                _motionRemover.SetRigidBodyPosition(rigidComputedPointsPx);
                if (!_motionRemover.TransformMatrix.IsValid)
                {
                    _pivCorrelatorPx?.ChangeReferenceFrame(defFrameData);
                    _computedImageData = new ImageTrackedData(_referenceInfo, DeformedPrimitiveCategory.EmptyImagePrimitive)
                    {
                        MotionRemovalMatrix = new PerspectiveTransformMatrix()
                    };
                    InvalidateSceneData();
                    return false;
                }
            }
            return true;
        }

        void ComputeCorrelablePoints(IList<CountedRef<CameraFrameData>> defFrameData)
        {
            // The general point correlator always exists; the grid and PIV correlators are
            // optional and each writes its own primitive type.
            _pointCorrelatorPx.Correlate(defFrameData);
            DoublePoint[] correlablePointsPx = _pointCorrelatorPx.ComputedImagePoints[0];
            _computedImageData.UpdateCorrelablePoints(correlablePointsPx);

            if (_gridCorrelatorPx != null)
            {
                _gridCorrelatorPx.Correlate(defFrameData);
                DoublePoint[] computedPointsPx = _gridCorrelatorPx.ComputedImagePoints[0];
                _computedImageData.UpdateCorrelablePoints(computedPointsPx, PrimitiveType.GridArea);
            }

            if (_pivCorrelatorPx != null)
            {
                _pivCorrelatorPx.Correlate(defFrameData);
                DoublePoint[] computedPointsPx = _pivCorrelatorPx.ComputedImagePoints[0];
                _computedImageData.UpdateCorrelablePoints(computedPointsPx, PrimitiveType.PivField);
            }
        }

        void ComputeTensileTrackedPoints(IList<CountedRef<CameraFrameData>> defFrameData)
        {
            // Every tracker computes first. Their points are then concatenated in tracker order;
            // Single() expects exactly one entry per tracker.
            _tensileTrackersPx.ForEach(item => item.Compute(defFrameData));
            DoublePoint[] correlablePointsPx = _tensileTrackersPx.SelectMany(item => item.ComputedImagePoints.Single()).ToArray();
            _computedImageData.UpdateCorrelablePoints(correlablePointsPx, PrimitiveType.TensileMeasurementPoint);
        }

        void ComputeWidths(CountedRef<CameraFrameData> defFrame)
        {
            // Tracks from the lines currently held in the image data and overwrites them with the
            // result.
            DoubleLine[][] resFin = _widthTrackerPx.TrackWidth(defFrame, _computedImageData.WidthTrackedLines);
            _computedImageData.UpdateWidthLines(resFin);
        }

        void ComputeEdges(CountedRef<CameraFrameData> defFrame)
        {
            // The neck initializer is pointed at the current frame before any edge detection.
            _neckGaugeInitializer.SetFrame(defFrame);

            DoubleLine[][] edgeLines = _computedImageData.EdgeLines;
            DoubleRectangle[] edgeRectangles = _computedImageData.EdgeRectangles;
            DoubleLine[] edgeRectangleMiddleLines = _computedImageData.EdgeRectangleMiddleLines;
            DoubleLine[][] edgeLinesDetected = new DoubleLine[edgeRectangles.Length][];
            for (int i = 0; i < edgeRectangles.Length; i++)
            {
                // No line counts as already found, so DetectEdges looks for all of them.
                bool[] initiallyFound = Enumerable.Repeat(false, edgeLines[i].Length).ToArray();
                // ToArray copies the line array, so DetectEdges works on a copy rather than on the
                // array taken from EdgeLines.
                DoubleLine[] lines_in = edgeLines[i].ToArray();
                _neckGaugeInitializer.DetectEdges(edgeRectangleMiddleLines[i], edgeRectangles[i], lines_in, initiallyFound, out bool[] found, false);

                edgeLinesDetected[i] = new DoubleLine[lines_in.Length];
                // Lines that were not found become DoubleLine.Invalid: for example found [true,
                // false, true] gives [line0, Invalid, line2].
                for (int j = 0; j < lines_in.Length; j++)
                {
                    if (found[j])
                    {
                        edgeLinesDetected[i][j] = lines_in[j];
                    }
                    else
                    {
                        edgeLinesDetected[i][j] = DoubleLine.Invalid;
                    }
                }
            }

            _computedImageData.UpdateEdgeLines(edgeLinesDetected);
        }

        void ApplyMotionRemoval()
        {
            if (_motionRemover != null)
            {
                // The matrix is stored with the image data before its points are transformed
                // through the same remover.
                _computedImageData.MotionRemovalMatrix = _motionRemover.TransformMatrix;

                DoublePoint[] points = _computedImageData.GetAllPoints(true);
                points = _motionRemover.Convert(points);
                _computedImageData.UpdateAllPoints(points, true);
            }
        }

        /// <summary>
        /// Re-detects each DCB crack on the current frame, skipping the null entries kept for
        /// non-DCB probes, and writes both the pixel and the millimetre crack end.
        /// </summary>
        void ComputeDcbCrack(CountedRef<CameraFrameData> defFrame)
        {
            if (_dcbCrackDetectors is null)
            {
                return;
            }

            DeformedCrackProbe[] crackProbesPx = _computedImageData.GetCrackProbes();
            DeformedCrackProbe[] crackProbesMm = ComputedSceneData.GetCrackProbes();

            for (int i = 0; i < _dcbCrackDetectors.Length; i++)
            {
                DcbCrackDetector detector = _dcbCrackDetectors[i];
                if (detector != null)
                {
                    DoublePoint point = detector.DetectCrack(defFrame);
                    crackProbesPx[i].CurrentCrackEnd = point;
                    crackProbesMm[i].CurrentCrackEnd = _coordinateSystem.ConvertPxToMm(point);
                }
            }
        }

        /// <summary>
        /// Does nothing unless both CT arrays and a grid area exist. All detectors run before any
        /// manager, so every manager sees this frame's crack ends.
        /// </summary>
        void ComputeCtCrack(IMeasuredData measuredData)
        {
            DeformedGridArea gridArea = _computedImageData.GetGridArea();

            if (_ctCrackDetectors is null || _ctCrackProbeManagers is null || gridArea is null)
            {
                return;
            }


            ReferenceCrackProbe[] refCrackProbes = _referenceInfo.GetCrackProbes();

            DeformedCrackProbe[] crackProbesPx = _computedImageData.GetCrackProbes();
            DeformedCrackProbe[] crackProbesMm = ComputedSceneData.GetCrackProbes();


            for (int i = 0; i < _ctCrackDetectors.Length; i++)
            {
                CtCrackDetector detector = _ctCrackDetectors[i];
                if (detector != null)
                {
                    DoublePoint point = detector.DetectCrack(gridArea);
                    crackProbesPx[i].CurrentCrackEnd = point;
                    crackProbesMm[i].CurrentCrackEnd = _coordinateSystem.ConvertPxToMm(point);
                }
            }

            for (int i = 0; i < _ctCrackProbeManagers.Length; i++)
            {
                PostCorrelationCrackProbeManager probeManager = _ctCrackProbeManagers[i];
                if (probeManager != null)
                {
                    probeManager.Recompute(crackProbesMm[i], measuredData);
                    // refCrackProbes is indexed with the same i as the manager array, relying on
                    // both following the order of the reference crack probes.
                    probeManager.UpdateReferenceInfo(refCrackProbes[i]);
                    probeManager.UpdateImageData(crackProbesPx[i], null);
                    probeManager.UpdateRealData(crackProbesMm[i]);
                }
            }
        }

        void UpdateStandardDeviations()
        {
            // The general point deviations have no primitive type; the grid and PIV deviations are
            // stored under their own types.
            ComputedSceneData.UpdateStandardDeviations(_pointCorrelatorPx.StandardDeviations);

            if (_gridCorrelatorPx != null)
            {
                ComputedSceneData.UpdateStandardDeviations(_gridCorrelatorPx.StandardDeviations, PrimitiveType.GridArea);
            }

            if (_pivCorrelatorPx != null)
            {
                ComputedSceneData.UpdateStandardDeviations(_pivCorrelatorPx.StandardDeviations, PrimitiveType.PivField);
            }
        }

        /// <summary>
        /// Invalid positions give null temperatures. Coordinates are truncated by the int casts, so
        /// (12.7, 3.9) samples pixel (12, 3). Extensions come from the change since the baseline: a
        /// 20.0 baseline and 25.5 now pass 5.5 to the calibration. Either side being null gives
        /// null.
        /// </summary>
        void UpdateTemperatureData(CameraFrameData frame)
        {
            if (_tempRange is null)
            {
                return;
            }

            double?[] res = _computedImageData.GetAllTemperatureMappedPoints().Select(
                pos => pos.IsValid ? frame.MapDataToTemperature((int)pos.X, (int)pos.Y, _tempRange) : null).ToArray();
            ComputedSceneData.UpdateTemperatures(res);

            if (_thermalCalibration is null)
            {
                return;
            }

            if (_referenceTemperatures is null)
            {
                // Captured once and never replaced, so every later frame is compared with the same
                // baseline.
                _referenceTemperatures = res;
            }

            double?[] extensions = res.Select((item, id) => (item.HasValue && _referenceTemperatures[id].HasValue) ?
                (double?)_thermalCalibration.MapTemperatureChangeToExtensionPercent(item.Value - _referenceTemperatures[id].Value) : null).ToArray();
            ComputedSceneData.UpdateExtensions(extensions);
        }

        /// <summary>
        /// Forwards cancellation to the correlators and trackers; the optional ones are skipped
        /// when null.
        /// </summary>
        public void CancelAsync()
        {
            _rigidCorrelatorPx?.CancelAsync();
            _pointCorrelatorPx.CancelAsync();
            _gridCorrelatorPx?.CancelAsync();
            _pivCorrelatorPx?.CancelAsync();

            _tensileTrackersPx.ForEach(item => item.CancelAsync());
            _widthTrackerPx.CancelAsync();
        }

        /// <summary>
        /// Disposes each owned correlator, tracker and the neck initializer. Null-conditional calls
        /// cover optional members and the null gaps in the probe manager array.
        /// </summary>
        public void Dispose()
        {
            _motionRemover?.Dispose();
            _pointCorrelatorPx.Dispose();
            _gridCorrelatorPx?.Dispose();
            _pivCorrelatorPx?.Dispose();
            _rigidCorrelatorPx?.Dispose();
            _tensileTrackersPx.ForEach(item => item.Dispose());
            _widthTrackerPx.Dispose();

            if (_ctCrackProbeManagers != null)
            {
                _ctCrackProbeManagers.ForEach(item => item?.Dispose());
            }

            _neckGaugeInitializer.Dispose();
        }
    }
}
