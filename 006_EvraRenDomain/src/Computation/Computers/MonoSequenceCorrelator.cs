/*
 * Tracks a set of reference points through a sequence of single-camera images by digital image
 * correlation. The constructor reads correlation options from the computation settings, optionally
 * overrides the template size and the search polygons, and then builds a SequenceCorrelator2D from
 * a private copy of the reference frame. Each Correlate call matches exactly one new frame against
 * that reference and rewrites ComputedImagePoints[0] and StandardDeviations in place, with one
 * entry per reference point. CancelAsync and Correlate share one cancellation token. Dispose
 * releases the correlator, the reference frame copy and the token, in that order.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Misc;
using Sobriety.Geometry;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using EvraRen.Utilities.DomainTools;
using CorrelationOptions = DigitalImageCorrelation.CorrelationOptions;

namespace EvraRen.Domain.Computation.Computers
{
    // No device specific thing here
    // Use only here domain related objects
    internal class MonoSequenceCorrelator : ICorrelator
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(MonoSequenceCorrelator));

        /// <summary>
        /// Left null when there are no reference points, because the constructor returns before
        /// reading settings.
        /// </summary>
        private readonly CorrelationOptions _params;
        /// <summary>
        /// CancelAsync signals this same token that Correlate passes to the correlator, so a
        /// request reaches a computation that is already running.
        /// </summary>
        private readonly CancellationToken _cancellationToken = new CancellationToken();
        /// <summary>
        /// Stays null unless included boundaries were passed to the constructor.
        /// </summary>
        private readonly Polygons _templateBoundaries;
        private readonly Point2<double>[] _refPoints;

        /// <summary>
        /// The correlator and the frame copy its reference image came from are always replaced or
        /// released together, through ReInitCorrelator and Dispose.
        /// </summary>
        private SequenceCorrelator2D _correlator;
        private CountedRef<CameraFrameData> _refFrameData;

        #region ICorrelator

        public DoublePoint[][] ComputedImagePoints { get; }

        /// <summary>
        /// A single camera gives only image positions, so there are no computed scene points.
        /// </summary>
        public DoublePoint[] ComputedPoints => null;

        public DoublePoint[] StandardDeviations { get; private set; }

        public virtual void Correlate(IList<CountedRef<CameraFrameData>> frames)
        {
            if (frames == null) throw new ArgumentNullException(nameof(frames));
            // Exactly one frame is accepted, matching the single camera.
            LegacyContract.Requires<ArgumentException>(frames.Count == 1);

            // Null only when there were no reference points, so the output arrays stay empty and
            // nothing is computed.
            if (_correlator == null) return;

            // The copy is disposed when the block ends, after the correlator has read its image.
            using (var frameData = frames[0].Copy())
            {
                var correlatedPoints = _correlator.Compute(frameData.Value.GetDicImage(), _cancellationToken);

                // Each result is a transform for one reference point, and applying it to that
                // point gives the point's position in the new image. Failed matches become
                // DoublePoint.Invalid, so index i still refers to reference point i.
                ComputedImagePoints[0] = _refPoints.Zip(correlatedPoints, (p, t) =>
                    t?.Value == null ? DoublePoint.Invalid : new DoublePoint(t.Value * p)).ToArray();
                StandardDeviations = correlatedPoints.Select(t =>
                    t?.Value == null ? DoublePoint.Invalid : new DoublePoint(t.StandardDeviationX, t.StandardDeviationY)).ToArray();
            }

            if (_log.IsDebugEnabled)
            {
                // Invalid points have no value and are exported as default points, while the
                // logged count includes only valid ones.
                var fileName = CorrelationInputExporter.ExportPoints(ComputedImagePoints[0].Select(p => p.ToNullablePoint2().GetValueOrDefault()).ToList(), "F2");
                _log.DebugFormat("Correlated {0} points.", ComputedImagePoints[0].Count(p => p.IsValid));
                _log.Debug("Correlated points have been exported to: " + fileName);
            }
        }

        public void CancelAsync()
        {
            _cancellationToken.RequestCancellation();
        }

        public void Dispose()
        {
            RemoveCorrelatorIfAny();
            RemoveFrameIfAny();

            _cancellationToken.Dispose();
        }

        #endregion

        public MonoSequenceCorrelator(CountedRef<CameraFrameData> refFrameData, DoublePoint[] refPoints, Size? customTemplateSize, DoublePoint[][] includedTemplateBoundaries = null, DoublePoint[][] excludedTemplateBoundaries = null)
        {
            _refPoints = refPoints.ToArrayOfPoint2();
            // One inner array because there is one camera, and it is sized up front so Correlate
            // can replace it in place.
            ComputedImagePoints = new[] { new DoublePoint[refPoints.Length] };
            StandardDeviations = new DoublePoint[refPoints.Length];

            // With no points, the settings, boundaries and correlator are never set up.
            if (refPoints.Length == 0) return;

            var computationSettings = EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>();
            _params = computationSettings.CorrelationParameters.GetInTimeDicCorrelationOptions();
            // A caller-supplied size replaces the template size from the settings.
            if (customTemplateSize != null)
            {
                _params.TemplateSize = new TemplateSize(customTemplateSize.Value.Width, customTemplateSize.Value.Height);
            }

            if (includedTemplateBoundaries != null)
            {
                var included = includedTemplateBoundaries.Select(item => item.ToArrayOfPoint2I()).ToArray();
                // Excluded boundaries are only used together with included ones; when they are
                // missing, an empty set of excluded polygons is used.
                var excluded = excludedTemplateBoundaries?.Select(item => item.ToArrayOfPoint2I()).ToArray()
                    ?? new Point2<int>[0][];
                _templateBoundaries = new Polygons(included, excluded);
            }

            if (_log.IsDebugEnabled)
            {
                var fileName = CorrelationInputExporter.ExportPoints(_refPoints, "F2");
                _log.Debug($"Exported correlation reference points to: " + fileName);
            }

            ReInitCorrelator(refFrameData);
        }

        protected void ReInitCorrelator(CountedRef<CameraFrameData> refFrameData)
        {
            // The previous correlator and frame are released before the new ones are created, so
            // repeated calls leave only one pair alive.
            RemoveCorrelatorIfAny();
            RemoveFrameIfAny();

            // The correlator is built from this copy's image, and the copy is kept until the next
            // reinitialisation or Dispose.
            _refFrameData = refFrameData.Copy();

            _correlator = new SequenceCorrelator2D(
                _refFrameData.Value.GetDicImage(),
                _refPoints,
                _params,
                _templateBoundaries);
        }

        private void RemoveCorrelatorIfAny()
        {
            if (_correlator != null)
            {
                _correlator.Dispose();
                _correlator = null;
            }
        }

        private void RemoveFrameIfAny()
        {
            if (_refFrameData != null)
            {
                _refFrameData.Dispose();
                _refFrameData = null;
            }
        }
    }
}
