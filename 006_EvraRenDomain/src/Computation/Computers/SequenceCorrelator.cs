/*
 * Tracks reference pixel points through a multi-camera image sequence with a ScenePointTracker and
 * turns its results back into per-point arrays. The constructor checks that the arrays it is given
 * line up, builds one SceneTrackingReference per camera from that camera's valid points, and
 * creates the tracker from those references. Each Correlate call passes one new frame per camera
 * to the tracker. ProcessResults then refills ComputedPoints, StandardDeviations and
 * ComputedImagePoints in place, so callers read these arrays after construction and again after
 * every Correlate. CancelAsync and Dispose share the single cancellation token that is handed to
 * both the tracker and each computation step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Misc;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Provides a wrapper layer between the DIC library and the computation steps.
    /// </summary>
    internal class SequenceCorrelator : ICorrelator, IDisposable
    {
        /// <summary>
        /// Gets the computed points.
        /// </summary>
        public DoublePoint[] ComputedPoints { get; }

        /// <summary>
        /// Gets the computed image points.
        /// </summary>
        public DoublePoint[][] ComputedImagePoints { get; }

        /// <summary>
        /// Gets the standard deviations of <see cref="ComputedPoints"/>.
        /// </summary>
        public DoublePoint[] StandardDeviations { get; }

        /// <summary>
        /// The reference points (only valid ones are included).
        /// </summary>
        private readonly DoublePoint[][] _refPointsPx;

        /// <summary>
        /// The frame data used for initialization.
        /// </summary>
        private readonly DisposableIList<CountedRef<CameraFrameData>> _refFrameData;

        /// <summary>
        /// The 3D point correlator.
        /// <para>A value of <c>null</c> is allowed when no valid points are registered.</para>
        /// </summary>
        private readonly ScenePointTracker _correlator;

        /// <summary>
        /// The cancellation token
        /// </summary>
        private readonly DigitalImageCorrelation.CancellationToken _cancellationToken = new DigitalImageCorrelation.CancellationToken();


        /// <summary>
        /// Initialize a new <see cref="SequenceCorrelator"/> object.
        /// </summary>
        public SequenceCorrelator(
            DoublePoint[][] refPointsPx,
            IReadOnlyList<CountedRef<CameraFrameData>> refFrameData,
            PointMapper pointMapper,
            DetachedSceneParameters? detachedParams,
            DoublePoint[][][] includedTemplateBoundaries = null,
            DoublePoint[][][] excludedTemplateBoundaries = null)
            : this(refPointsPx, null, refFrameData, pointMapper, detachedParams, includedTemplateBoundaries, excludedTemplateBoundaries, false)
        {
        }

        /// <summary>
        /// Initialize a new <see cref="SequenceCorrelator"/> object.
        /// </summary>
        public SequenceCorrelator(
            DoublePoint[][] refPointsPx,
            PerspectiveTransformMatrix?[] estimates,
            IReadOnlyList<CountedRef<CameraFrameData>> refFrameData,
            PointMapper pointMapper,
            DetachedSceneParameters? detachedParams,
            DoublePoint[][][] includedTemplateBoundaries = null,
            DoublePoint[][][] excludedTemplateBoundaries = null,
            bool firstAndLastCameraShareView = false)
        {
            if (refPointsPx.Length != refFrameData.Count)
            {
                throw new ArgumentException("The lengths of refPointsPx and refFrameData must match!");
            }
            if (refPointsPx.Length != pointMapper.NumberOfCameras)
            {
                throw new ArgumentException("The lengths of refPointsPx and pointMapper must match!");
            }
            // Estimates are indexed by point index in InitializeReferences, so each non-null
            // camera array must hold exactly one estimate slot per point.
            if (estimates != null && refPointsPx.Any(item => item != null && item.Length != estimates.Length))
            {
                throw new ArgumentException("The lengths of refPointsPx items and estimates must match!");
            }
            if (includedTemplateBoundaries != null && refPointsPx.Length != includedTemplateBoundaries.Length)
            {
                throw new ArgumentException("The lengths of refPointsPx and includedTemplateBoundaries must match!");
            }
            if (excludedTemplateBoundaries != null && refPointsPx.Length != excludedTemplateBoundaries.Length)
            {
                throw new ArgumentException("The lengths of refPointsPx and excludedTemplateBoundaries must match!");
            }

            // The point count comes from the first non-null camera array only; every other non-null
            // camera array is assumed to be at least as long, since it is indexed by the same point
            // index below.
            int pointCount = refPointsPx.FirstOrDefault(item => item != null)?.Length ?? 0;
            for (int i = 0; i < pointCount; i++)
            {
                // Each reference point may be valid in at most one camera. For example, with three
                // points, camera 0 as [valid, invalid, valid] and camera 1 as [invalid, valid,
                // invalid] is accepted, but a point valid in both cameras throws.
                if (refPointsPx.Count(item => item != null && item[i].IsValid) > 1)
                {
                    throw new ArgumentException("It is not allowed to have a single reference point in multiple cameras at once!");
                }
            }

            // The result arrays are allocated even when there are no points, so callers always get
            // non-null arrays of length pointCount.
            this.ComputedImagePoints = refFrameData.Select(item => new DoublePoint[pointCount]).ToArray();
            this.ComputedPoints = new DoublePoint[pointCount];
            this.StandardDeviations = new DoublePoint[pointCount];
            // With no points, no tracker is created and _correlator stays null. Correlate then
            // returns early, and Dispose skips the tracker through its null check.
            if (pointCount == 0)
            {
                return;
            }

            _refPointsPx = refPointsPx;
            // A copy of the reference frame handles is held for the lifetime of this object and
            // released in Dispose.
            _refFrameData = refFrameData.CopyOrNull().AsDisposableOrNull();

            ComputationSettings computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            var options = computationSettings.CorrelationParameters.GetDicSceneTrackingOptions();
            // This flag is applied after the settings-derived options are built, so it overrides
            // whatever the settings contain.
            options.FirstAndLastCameraShareView = firstAndLastCameraShareView;

            // Detached scene parameters replace the template sizes from the settings, for both
            // correlation over time and correlation between cameras.
            if (detachedParams != null)
            {
                options.SequenceCorrelationOptions.TemplateSize = detachedParams.Value.TemplateSizeInTime.ToTemplateSize();
                options.BetweenCamerasCorrelationOptions.TemplateSize = detachedParams.Value.TemplateSizeStereo.ToTemplateSize();
            }

            if (includedTemplateBoundaries != null)
            {
                Point2<int>[][][] points = includedTemplateBoundaries
                    .Select(polygons => polygons.Select(item => item.ToArrayOfPoint2I()).ToArray())
                    .ToArray();
                Point2<int>[][][] otherPoints = excludedTemplateBoundaries == null
                    ? null
                    : excludedTemplateBoundaries
                        .Select(polygons => polygons.Select(item => item.ToArrayOfPoint2I()).ToArray())
                        .ToArray();
                if (otherPoints == null)
                {
                    // Excluded boundaries are optional, so a null array of matching length lets
                    // Zip still pair every camera's included polygons. Each missing entry becomes
                    // an empty polygon list.
                    otherPoints = new Point2<int>[points.Length][][];
                }
                // Zip stops at the shorter sequence, but both arrays have the camera count here
                // because of the length checks above.
                options.CorrelatedAreaPerCamera = points.Zip(otherPoints, (includedPolygons, excludedPolygons) => new Polygons(includedPolygons, excludedPolygons ?? new Point2<int>[0][])).ToArray();
            }

            // The references must be built before the tracker is created, because the tracker's
            // position arrays are consumed later in the order these references list valid points.
            SceneTrackingReference[] references = InitializeReferences(refPointsPx, estimates, refFrameData);
            _correlator = ScenePointTracker.Create(pointMapper, options, references, _cancellationToken);
            this.ProcessResults();
        }

        /// <summary>
        /// Initializes the reference from the reference points and frames.
        /// </summary>
        private static SceneTrackingReference[] InitializeReferences(IReadOnlyList<DoublePoint[]> refPointsPx, PerspectiveTransformMatrix?[] estimates, IReadOnlyList<CountedRef<CameraFrameData>> refFrameData)
        {
            // There is one reference per camera, including cameras whose point array is null;
            // those get an image but no points.
            var ret = new SceneTrackingReference[refPointsPx.Count];
            for (int cameraIndex = 0; cameraIndex < refPointsPx.Count; cameraIndex++)
            {
                var validPoints = new List<DoublePoint>();
                var validEstimates = new List<Transformation2D>();

                DoublePoint[] points = refPointsPx[cameraIndex];
                if (points != null)
                {
                    for (var i = 0; i < points.Length; i++)
                    {
                        DoublePoint item = points[i];
                        // Only valid points are passed on, so the tracker's point k is the k-th
                        // valid point counted across cameras in camera order. ProcessResults
                        // relies on this order to map results back to point indices.
                        if (item.IsValid)
                        {
                            validPoints.Add(item);
                            if (estimates != null)
                            {
                                // The estimate taken is the one at the point's original index i,
                                // not its position among the valid points.
                                validEstimates.Add(estimates[i].ToDicTransformation(false));
                            }
                        }
                    }
                }

                // EstimatesToNextCamera is left null rather than empty when no estimates were
                // supplied or the camera has no valid points.
                ret[cameraIndex] = new SceneTrackingReference()
                {
                    Image = refFrameData[cameraIndex].Value.GetDicImage(),
                    Points = validPoints.ToArrayOfPoint2F(),
                    EstimatesToNextCamera = validEstimates.Count > 0 ? validEstimates.ToArray() : null,
                };
            }

            return ret;
        }

        /// <summary>
        /// Correlates the specified frame data.
        /// </summary>
        public void Correlate(IList<CountedRef<CameraFrameData>> frames)
        {
            LegacyContract.Requires<ArgumentNullException>(frames != null);

            // A null tracker means no points were registered, so there is nothing to correlate.
            if (_correlator == null)
            {
                return;
            }

            // The frame handles are copied for the duration of the computation and disposed as
            // soon as ComputeNext returns.
            using (var copiedFrames = frames.CopyOrNull().AsDisposableOrNull())
            {
                DicImage[] images = copiedFrames.Select(item => item.Value.GetDicImage()).ToArray();
                // ComputeNext observes the shared token, so a CancelAsync call from another thread
                // can stop this step.
                _correlator.ComputeNext(images, _cancellationToken);
            }

            this.ProcessResults();
        }

        /// <summary>
        /// Processes the correlated data.
        /// </summary>
        private void ProcessResults()
        {
            int currentPointIndex = 0;
            // This walks cameras and points in the same order InitializeReferences used. Because
            // each point is valid in only one camera, entry currentPointIndex is written back to
            // the point's original index i.
            Point3<double>?[] positions = _correlator.GetCurrentPositions();
            foreach (DoublePoint[] refItem in _refPointsPx)
            {
                if (refItem == null)
                {
                    continue;
                }

                for (int i = 0; i < refItem.Length; i++)
                {
                    if (refItem[i].IsValid)
                    {
                        this.ComputedPoints[i] = new DoublePoint(positions[currentPointIndex]);
                        currentPointIndex++;
                    }
                }
            }

            // The counter restarts because the deviation array uses the same ordering as the
            // position array.
            currentPointIndex = 0;
            Point3<double>[] deviations = _correlator.GetCurrentPositionsDeviations();
            foreach (DoublePoint[] refItem in _refPointsPx)
            {
                if (refItem == null)
                {
                    continue;
                }

                for (int i = 0; i < refItem.Length; i++)
                {
                    if (refItem[i].IsValid)
                    {
                        this.StandardDeviations[i] = new DoublePoint(deviations[currentPointIndex]);
                        currentPointIndex++;
                    }
                }
            }

            // A uint camera id is used because GetCurrentImagePositions takes one. Image positions
            // are read per camera, but they are still indexed by the global valid-point counter.
            for (uint cameraId = 0; cameraId < this.ComputedImagePoints.Length; cameraId++)
            {
                currentPointIndex = 0;
                Point2<float>?[] imagePositions = _correlator.GetCurrentImagePositions(cameraId);
                foreach (DoublePoint[] refItem in _refPointsPx)
                {
                    if (refItem == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < refItem.Length; i++)
                    {
                        if (refItem[i].IsValid)
                        {
                            // An image position is reported only when the point's 3D position is
                            // valid; otherwise the point is marked invalid in this camera.
                            this.ComputedImagePoints[(int)cameraId][i] = (this.ComputedPoints[i].IsValid) ? new DoublePoint(imagePositions[currentPointIndex]) : DoublePoint.Invalid;
                            currentPointIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests cancellation of the background computation.
        /// </summary>
        public void CancelAsync()
        {
            // This only flags the token that was passed to the tracker and to ComputeNext. The
            // running step stops on its own.
            _cancellationToken.RequestCancellation();
        }

        /// <summary>
        /// The tracker is disposed before the reference frames it was built from, and the token is
        /// disposed last because both used it.
        /// </summary>
        public void Dispose()
        {
            _correlator?.Dispose();
            _refFrameData?.Dispose();
            _cancellationToken.Dispose();
        }
    }
}
