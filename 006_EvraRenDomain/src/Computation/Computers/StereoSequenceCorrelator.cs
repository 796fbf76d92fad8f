/*
 * Tracks points in a stereo pair of image sequences and triangulates them into scene positions.
 * The constructor first correlates the left reference image against the right one, turning
 * per-point estimates into reference transformations. Mapping each left point through its
 * transformation gives the starting right positions for a ScenePointTracker, which also
 * triangulates through a 3D point mapper built from the two-camera calibration. ProcessResults
 * then fills the two per-camera image point arrays, the scene points and the deviations, first
 * from the reference pair and then after each Correlate call. Every output array is allocated
 * once, with one slot per left reference point, and overwritten in place.
 */
using Sobriety.Geometry;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Misc;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using EvraRen.Utilities.DomainTools;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation.Calibrations;

namespace EvraRen.Domain.Computation.Computers
{
    internal class StereoSequenceCorrelator : ICorrelator, IDisposable
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(StereoSequenceCorrelator));
        private readonly ScenePointTracker _correlator;
        private readonly CancellationToken _cancellationToken = new CancellationToken();
        /// <summary>
        /// Copies of the reference frames, held until Dispose.
        /// </summary>
        private readonly CountedRef<CameraFrameData> _leftRefFrame;
        private readonly CountedRef<CameraFrameData> _rightRefFrame;

        public DoublePoint[][] ComputedImagePoints { get; }

        public DoublePoint[] ComputedPoints { get; }

        public DoublePoint[] StandardDeviations { get; }

        /// <summary>
        /// Stays null when there are no left reference points, because the constructor returns
        /// before correlating.
        /// </summary>
        public PerspectiveTransformMatrix?[] ReferenceTransformations { get; }

        public StereoSequenceCorrelator(
            DoublePoint[] leftRefPoints,
            PerspectiveTransformMatrix?[] rightRefEstimates,
            CountedRef<CameraFrameData> leftRefFrame,
            CountedRef<CameraFrameData> rightRefFrame,
            CalibrationInfo stereoCameraCalibration,
            DetachedSceneParameters? detachedParams)
        {
            if (leftRefPoints == null) throw new ArgumentNullException(nameof(leftRefPoints));
            if (rightRefEstimates == null) throw new ArgumentNullException(nameof(rightRefEstimates));
            if (leftRefFrame == null) throw new ArgumentNullException(nameof(leftRefFrame));
            if (rightRefFrame == null) throw new ArgumentNullException(nameof(rightRefFrame));
            if (stereoCameraCalibration == null) throw new ArgumentNullException(nameof(stereoCameraCalibration));

            // Exactly two cameras are required, since the mapper and the tracker work on a
            // left/right pair.
            if (stereoCameraCalibration.Cameras.Length != 2)
            {
                throw new ArgumentException("stereoCameraCalibration is not stereo camera calibration");
            }

            // Estimate i belongs to left point i, so both arrays must have the same length.
            LegacyContract.Requires<ArgumentException>(leftRefPoints.Length == rightRefEstimates.Length);

            _leftRefFrame = leftRefFrame.Copy();
            _rightRefFrame = rightRefFrame.Copy();

            // Index 0 holds left-image positions and index 1 holds right-image positions.
            ComputedImagePoints = new[] { new DoublePoint[leftRefPoints.Length], new DoublePoint[leftRefPoints.Length] };
            ComputedPoints = new DoublePoint[leftRefPoints.Length];
            StandardDeviations = new DoublePoint[leftRefPoints.Length];

            // With no points, no tracker is created, so Correlate does nothing and Dispose skips
            // it.
            if (leftRefPoints.Length == 0) return;

            var points = leftRefPoints.ToArrayOfPoint2F();

            // Estimates are kept only for valid left points and cleared for the others, so this
            // array keeps one entry per left point for the matching between cameras.
            var estimates = rightRefEstimates
                .Select((item, id) => leftRefPoints[id].IsValid ? item : null)
                .Select(item => item.ToDicTransformation(false))
                .ToArray();

            var computationSettings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            var param = computationSettings.CorrelationParameters.GetDicSceneTrackingOptions();

            // Triangulations whose error is above the configured maximum are handled by the
            // mapper, with that limit taken from the stereo settings.
            var mapper = PointMapper.Create3D(stereoCameraCalibration.Cameras, computationSettings.CorrelationParameters.StereoCorrelationParameters.MaximumAcceptedTriangulationError);

            // Per-scene template sizes replace the settings for both the in-time and the
            // between-camera correlation.
            if (detachedParams.HasValue)
            {
                param.SequenceCorrelationOptions.TemplateSize = detachedParams.Value.TemplateSizeInTime.ToTemplateSize();
                param.BetweenCamerasCorrelationOptions.TemplateSize = detachedParams.Value.TemplateSizeStereo.ToTemplateSize();
            }

            // Matches each left reference point in the right reference image, starting from its
            // estimate. The result has one entry per point, or null where the match failed.
            var stereoTransformations =
                new Correlator2D(leftRefFrame.Value.GetDicImage(), leftRefPoints.ToArrayOfPoint2(), param.BetweenCamerasCorrelationOptions, null)
                    .Compute(rightRefFrame.Value.GetDicImage(), estimates, _cancellationToken);

            ReferenceTransformations = new PerspectiveTransformMatrix?[stereoTransformations.Length];
            for (var i = 0; i < stereoTransformations.Length; ++i)
            {
                // A missing result keeps the entry null, so later code can tell failed points
                // apart by index.
                if (stereoTransformations[i]?.Value != null)
                {
                    ReferenceTransformations[i] = new PerspectiveTransformMatrix(stereoTransformations[i].Value);
                }
            }

            // Maps each left point through its transformation to get a starting right position.
            // For example, if point 3 has no transformation, its right estimate is invalid.
            var rightEstimates =
                leftRefPoints.Zip(
                    ReferenceTransformations,
                        (point, transformation) => !transformation.HasValue
                            ? DoublePoint.Invalid
                            : transformation.Value.MapPoint(point))
                .ToArrayOfNullablePoint2F();

            // The tracker starts from the reference pair, using the left points and these right
            // estimates as initial positions.
            _correlator = ScenePointTracker.CreateStereo(leftRefFrame.Value.GetDicImage(), rightRefFrame.Value.GetDicImage(), points, rightEstimates, param, mapper);

            // Fills the outputs from the reference pair, so they are valid before the first
            // Correlate call.
            ProcessResults();

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"Created stereo correlator with following setup:");
                var fileName = CorrelationInputExporter.ExportPoints(points.Select(p => new Point2<double>(p.X, p.Y)).ToList(), "F2");
                _log.Debug("Left correlated points:  " + fileName);

                // Invalid right positions are exported as default points.
                fileName = CorrelationInputExporter.ExportPoints(ComputedImagePoints[1].Select(p => p.ToNullablePoint2().GetValueOrDefault()).ToList(), "F2");
                _log.Debug("Right correlated points: " + fileName);
            }
        }

        public void Correlate(IList<CountedRef<CameraFrameData>> frames)
        {
            if (frames == null) throw new ArgumentNullException(nameof(frames));
            // Exactly two frames are accepted, left at index 0 and right at index 1, in the same
            // camera order as the tracker.
            LegacyContract.Requires<ArgumentException>(frames.Count == 2);

            if (_correlator == null) return;

            using (var cframe = frames[0].Copy())
            using (var nframe = frames[1].Copy())
            {
                // Both copies are disposed only after the tracker has computed and the results
                // have been copied out.
                _correlator.ComputeNext(new[] { cframe.Value.GetDicImage(), nframe.Value.GetDicImage() }, _cancellationToken);

                ProcessResults();
            }
        }

        private void ProcessResults()
        {
            var f0 = _correlator.GetCurrentImagePositions(0);
            var f1 = _correlator.GetCurrentImagePositions(1);
            var list3 = _correlator.GetCurrentPositions();
            var dev3 = _correlator.GetCurrentPositionsDeviations();
            // All four result arrays must line up by index; if any length differs, an exception is
            // thrown instead of mixing up points.
            if ((f0.Length != f1.Length) || (f0.Length != list3.Length) || (f0.Length != dev3.Length))
            {
                throw new InvalidOperationException("correlator's results must have same sizes");
            }

            var shift = 0;
            for (var i = 0; i < list3.Length; i++)
            {
                // A point without a scene position is marked invalid in every output array, even
                // if one of its image positions was found.
                if (list3[i + shift] != null)
                {
                    ComputedImagePoints[0][i] = new DoublePoint(f0[i + shift]);
                    ComputedImagePoints[1][i] = new DoublePoint(f1[i + shift]);
                    ComputedPoints[i] = new DoublePoint(list3[i + shift]);
                    StandardDeviations[i] = new DoublePoint(dev3[i + shift]);
                }
                else
                {
                    ComputedImagePoints[0][i] = DoublePoint.Invalid;
                    ComputedImagePoints[1][i] = DoublePoint.Invalid;
                    ComputedPoints[i] = DoublePoint.Invalid;
                    StandardDeviations[i] = DoublePoint.Invalid;
                }
            }
        }

        public void CancelAsync()
        {
            _cancellationToken.RequestCancellation();
        }

        public void Dispose()
        {
            // The tracker is null when there were no reference points.
            _correlator?.Dispose();

            _cancellationToken.Dispose();

            _leftRefFrame.Dispose();
            _rightRefFrame.Dispose();
        }
    }
}
