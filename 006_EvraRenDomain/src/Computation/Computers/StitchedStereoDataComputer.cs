/*
 * Tracks a stereo scene across deformed frames. On construction it correlates the reference points
 * of each camera image, optional grid-area points and tensile chain-probe dividers, then
 * triangulates every image point into millimetre 3D points and seeds the base scene data. Each
 * Compute call clears the per-image data, reruns the correlators and trackers on the new frames,
 * retriangulates, and then refreshes standard deviations, post-correlation data and stress values
 * through the base class. Every per-image array is indexed in the same camera order as refInfos.
 * CancelAsync and Dispose forward to the correlators and trackers.
 */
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
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Triangulates points from several camera images of one scene into a single set of millimetre
    /// points.
    /// </summary>
    internal class StitchedStereoDataComputer : SceneDataComputer, ISceneDataComputer, IDisposable
    {
        /// <summary>
        /// One entry per reference image, in refInfos order; the array itself is fixed, but
        /// ReinitializeImageData replaces its elements on every Compute.
        /// </summary>
        private readonly ImageTrackedData[] _computedImageData;
        private readonly ReferenceTrackedData[] _referenceInfos;
        private readonly StereoTriangulator _stereoTriangulator;
        private readonly SequenceCorrelator _correlator;
        /// <summary>
        /// Stays null unless every reference image has a grid area, so each use checks it first.
        /// </summary>
        private readonly SequenceCorrelator _gridCorrelator;
        /// <summary>
        /// One tracker per chain-probe index, each spanning all camera images.
        /// </summary>
        private readonly TensileTracker[] _tensileTrackers;
        /// <summary>
        /// Used only to convert the triangulated points in GetPointsMmFromImageData, and disposed
        /// with this instance.
        /// </summary>
        private readonly CoordinateSystem3D _dummyCoordinateSystem3D = new CoordinateSystem3D();

        public StitchedStereoDataComputer(ReferenceTrackedData[] refInfos, IReadOnlyList<CountedRef<CameraFrameData>> refFrames,
                            CalibrationInfo cameraCalibration, IMeasuredData measuredData, IPointFilter pointFilter, IMeasurementCalibration measurementCalibration,
                            DetachedSceneParameters? detachedParameters, bool isFullCircle)
            : base(refInfos[0], pointFilter, measurementCalibration)
        {
            if (refFrames == null) throw new ArgumentNullException("refFrames");
            if (measuredData == null) throw new ArgumentNullException("measuredData");

            // The constructor starts from copied reference primitives, whereas Compute starts each
            // frame from empty primitives.
            _computedImageData = refInfos.Select(item => new ImageTrackedData(item, DeformedPrimitiveCategory.CopiedImagePrimitive)).ToArray();
            _referenceInfos = refInfos;
            _stereoTriangulator = new StereoTriangulator(cameraCalibration);

            // Order matters: each initializer writes its points into _computedImageData, and the
            // triangulation on the next lines reads them back.
            PointMapper pointMapper = InitializePointMapper(cameraCalibration);
            _correlator = InitializeCorrelator(refFrames, pointMapper, detachedParameters, isFullCircle);
            _gridCorrelator = InitializeGridCorrelator(refFrames, pointMapper, detachedParameters, isFullCircle);
            // The template size from detached parameters goes to the trackers as their custom
            // template size; without detached parameters they get null.
            _tensileTrackers = InitializeTensileTrackers(refFrames, cameraCalibration, detachedParameters == null ? null : (Size?)detachedParameters.GetValueOrDefault().TemplateSizeInTime);
            ReinitializeSceneData(GetPointsMmFromImageData(), measuredData.ComputationTimestampSeconds, true);
            InitializePostCorrelationComputer(measuredData, true, null);
            UpdateComputedPostCorrelationData(_computedImageData);
            UpdateStressValues(measuredData);
        }

        private static PointMapper InitializePointMapper(CalibrationInfo cameraCalibration)
        {
            var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            return PointMapper.Create3D(cameraCalibration.Cameras, computationSettings.CorrelationParameters.StereoCorrelationParameters.MaximumAcceptedTriangulationError);
        }

        private SequenceCorrelator InitializeCorrelator(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, PointMapper pointMapper, DetachedSceneParameters? detachedParameters, bool isFullCircle)
        {
            // Runs only from the constructor before the field is assigned, so this guard throws
            // only if it is called again later.
            if (_correlator != null) throw new InvalidOperationException("Already initialized!");

            DoublePoint[][] refCorrelablePointArrays = _referenceInfos.Select(item => item.GetCorrelablePoints(false, true)).ToArray();
            // Correlation estimates come from the first reference image only and serve every
            // image.
            PerspectiveTransformMatrix?[] correlationEstimates = _referenceInfos[0].GetCorrelationEstimates(false);

            var correlator = new SequenceCorrelator(refCorrelablePointArrays, correlationEstimates, refFrames, pointMapper, detachedParameters, null, null, isFullCircle);
            // Seeds each image's data with the correlator's initial points, so the constructor can
            // triangulate them.
            _computedImageData.ForEach((item, id) => item.UpdateCorrelablePoints(correlator.ComputedImagePoints[id]));
            return correlator;
        }
        
        private SequenceCorrelator InitializeGridCorrelator(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, PointMapper pointMapper, DetachedSceneParameters? detachedParameters, bool isFullCircle)
        {
            if (_gridCorrelator != null) throw new InvalidOperationException("Already initialized!");
            var gridAreas = _referenceInfos.Select(item => item.GetGridArea()).ToArray();
            // A single image without a grid area disables grid correlation for all images.
            if (gridAreas.Any(item => item == null)) return null;

            DoublePoint[][] refGridPoints = _referenceInfos.Select(item => item.GetCorrelablePoints(PrimitiveType.GridArea, true)).ToArray();
            PerspectiveTransformMatrix?[] gridCorrelationEstimates = _referenceInfos[0].GetCorrelationEstimates(PrimitiveType.GridArea);

            DoublePoint[][][] includedPolygonPoints = null;
            DoublePoint[][][] excludedPolygonPoints = null;
            // Boundary polygons are passed only when clipping is enabled in settings; otherwise
            // the correlator receives nulls.
            if (SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                includedPolygonPoints = gridAreas.Select(gridArea => gridArea.IncludedPolygons.Select(item => item.Vertices.ToArray()).ToArray()).ToArray();
                excludedPolygonPoints = gridAreas.Select(gridArea => gridArea.ExcludedPolygons.Select(item => item.Vertices.ToArray()).ToArray()).ToArray();
            }

            var correlator = new SequenceCorrelator(refGridPoints, gridCorrelationEstimates, refFrames, pointMapper, detachedParameters, includedPolygonPoints, excludedPolygonPoints, isFullCircle);
            _computedImageData.ForEach((item, id) => item.UpdateCorrelablePoints(correlator.ComputedImagePoints[id], PrimitiveType.GridArea));
            return correlator;
        }
        
        private TensileTracker[] InitializeTensileTrackers(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, CalibrationInfo cameraCalibration, Size? customTemplateSize)
        {
            if (_tensileTrackers != null) throw new InvalidOperationException("Already initialized!");
            ReferenceChainProbe[][] allChainProbes = _referenceInfos.Select(item => item.GetChainProbes()).ToArray();
            // Each image's tensile-probe points are the dividers of all its chain probes,
            // flattened in chain-probe order.
            _computedImageData.ForEach((item, id) => item.UpdateCorrelablePoints(allChainProbes[id].SelectMany(chainProbe => chainProbe.Dividers).ToArray(), PrimitiveType.TensileProbe));
            
            // The tracker count comes from the first image, so every other image needs at least
            // that many chain probes or item[i] below throws.
            TensileTracker[] trackers = new TensileTracker[allChainProbes[0].Length];
            for (int i = 0; i < trackers.Length; i++)
            {
                // Gathers chain probe i from every image, giving the tracker one view of the probe
                // per camera.
                ReferenceChainProbe[] referenceInfos = allChainProbes.Select(item => item[i]).ToArray();
                trackers[i] = new TensileTracker(cameraCalibration, refFrames, referenceInfos, customTemplateSize);
            }
            return trackers;
        }

        public SceneComputedData SceneComputedData
        {
            get
            {
                // Builds a new wrapper on every read around the current image data and scene data.
                return new SceneComputedData(_computedImageData, ComputedSceneData);
            }
        }

        public void Compute(IList<CountedRef<CameraFrameData>> defFrames, MeasuredData measuredData, bool batchFinished)
        {
            if (defFrames == null) throw new ArgumentNullException("defFrames");
            // A single missing frame invalidates the scene and returns early; the image data from
            // the previous call is left as it was.
            if (defFrames.Any(item => item == null))
            {
                InvalidateSceneData();
                return;
            }

            // Clears earlier results, so stale points do not carry over into this frame.
            ReinitializeImageData();
            ComputeCorrelablePoints(defFrames);
            ComputeTensileTrackedPoints(defFrames);
            // Triangulation runs only after both the correlated and the tensile points are in
            // place.
            ReinitializeSceneData(GetPointsMmFromImageData(), measuredData.ComputationTimestampSeconds, batchFinished);
            // Must follow ReinitializeSceneData, because it writes into the rebuilt
            // ComputedSceneData.
            UpdateStandardDeviations();
            RecomputePostCorrelationData(measuredData);
            UpdateComputedPostCorrelationData(_computedImageData);
            UpdateStressValues(measuredData);
        }

        private void ReinitializeImageData()
        {
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                _computedImageData[i] = new ImageTrackedData(_referenceInfos[i], DeformedPrimitiveCategory.EmptyImagePrimitive);
            }
        }

        private void ComputeCorrelablePoints(IList<CountedRef<CameraFrameData>> defFrames)
        {
            _correlator.Correlate(defFrames);
            _computedImageData.ForEach((item, id) => item.UpdateCorrelablePoints(_correlator.ComputedImagePoints[id]));
            if (_gridCorrelator != null)
            {
                _gridCorrelator.Correlate(defFrames);
                _computedImageData.ForEach((item, id) => item.UpdateCorrelablePoints(_gridCorrelator.ComputedImagePoints[id], PrimitiveType.GridArea));
            }
        }
        
        private void ComputeTensileTrackedPoints(IList<CountedRef<CameraFrameData>> defFrames)
        {
            // All trackers run first; their per-image results are then regrouped by image below.
            _tensileTrackers.ForEach(item => item.Compute(defFrames));
            
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                // For image i, tracker points are joined in tracker order, the same chain-probe
                // order used when the dividers were seeded.
                var computedPoints = _tensileTrackers.SelectMany(item => item.ComputedImagePoints[i]).ToArray();
                _computedImageData[i].UpdateCorrelablePoints(computedPoints, PrimitiveType.TensileProbe);
            }
        }

        private void UpdateStandardDeviations()
        {
            ComputedSceneData.UpdateStandardDeviations(_correlator.StandardDeviations);
            if (_gridCorrelator != null)
            {
                ComputedSceneData.UpdateStandardDeviations(_gridCorrelator.StandardDeviations, PrimitiveType.GridArea);
            }
        }

        private DoublePoint[] GetPointsMmFromImageData()
        {
            // Collects every point of each image; Triangulate pairs them across images by
            // position, so the arrays must line up point for point.
            DoublePoint[][] pixels = _computedImageData.Select(item => item.GetAllPoints(false)).ToArray();
            // Produces one millimetre point per matched set of image points.
            DoublePoint[] mmValues = _stereoTriangulator.Triangulate(pixels);

            return _dummyCoordinateSystem3D.Convert(mmValues);
        }

        public void CancelAsync()
        {
            _correlator.CancelAsync();
            // The grid correlator may not exist, so only the base correlator and the trackers are
            // cancelled unconditionally.
            _gridCorrelator?.CancelAsync();
            _tensileTrackers.ForEach(item => item.CancelAsync());
        }

        /// <summary>
        /// Declared with new, so it hides the base class's Dispose; this one releases the
        /// coordinate system, both correlators and every tracker.
        /// </summary>
        public new void Dispose()
        {
            _dummyCoordinateSystem3D.Dispose();
            _correlator.Dispose();
            _gridCorrelator?.Dispose();
            _tensileTrackers.ForEach(item => item.Dispose());
        }
    }
}
