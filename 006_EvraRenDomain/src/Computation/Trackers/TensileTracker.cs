/*
 * Wraps a scene point tracker that follows evenly divided points along a gauge line across
 * deformed frames. Either constructor turns probe geometry into millimetre start and end points.
 * The 2D path uses the first coordinate system's conversion, and the stereo path reconstructs
 * scene points from point sets. It then builds a divided line and calls InitTracker once with the
 * reference frames. Each Compute advances the tracker by one frame set and refreshes
 * ComputedImagePoints per camera. CancelAsync signals the one token that every Compute passes on.
 */
using System;
using System.Drawing;
using System.Linq;
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Misc;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Trackers
{
	internal class TensileTracker : IDisposable
	{
		private ScenePointTracker _tracker;
		/// <summary>
		/// The same token is passed to each ComputeNext call and is disposed together with the
		/// tracker.
		/// </summary>
		private readonly CancellationToken _cancellationToken = new CancellationToken();

		public TensileTracker(CoordinateSystem2D[] coordinateSystems, CountedRef<CameraFrameData>[] refFrameData, ReferenceChainProbe chainProbe, Size? customTemplateSize)
		{
			if (coordinateSystems == null) throw new ArgumentNullException("coordinateSystems");
			if (chainProbe == null) throw new ArgumentNullException("chainProbe");
			// Coordinate systems and reference frames pair up by index, one per camera.
			if (coordinateSystems.Length != refFrameData.Length)
				throw new ArgumentException("Lengths of coordinateSystems and refFrameData must match!");

			// The point mappers of all coordinate systems are combined into one, while the
			// millimetre conversion below uses only the first system.
			var pointMapper = PointMapper.CombinePointMappers2D(coordinateSystems.Select(item => item.PointMapper).ToArray(), 0.0);

			var coordinateSystem = coordinateSystems[0];

			var startPointMm = coordinateSystem.ConvertPxToMm(chainProbe.Line.StartPoint);
			var endPointMm = coordinateSystem.ConvertPxToMm(chainProbe.Line.EndPoint);
			// The section length spreads the original gauge length over the gauge span; for
			// example, 50 over a span of 5 gives 10 per section.
			var sectionLength = chainProbe.OriginalGaugeLength / chainProbe.GaugeSpan;
			var dividedLine = CreateDividedLine(startPointMm, endPointMm, sectionLength, chainProbe.Dividers.Length);

			InitTracker(pointMapper, refFrameData, dividedLine, customTemplateSize);
		}

		public TensileTracker(CalibrationInfo stereoCalibration, System.Collections.Generic.IReadOnlyList<CountedRef<CameraFrameData>> refFrameData, ReferenceChainProbe[] chainProbes, Size? customTemplateSize)
		{
			if (stereoCalibration == null) throw new ArgumentNullException("stereoCalibration");
			if (chainProbes == null) throw new ArgumentNullException("chainProbes");

			var pointMapper = PointMapper.Create3D(stereoCalibration.Cameras, 0.0);

			// The start points of all probes form one set and the end points another; each set is
			// reconstructed into a single scene point.
			var startPointsCam1 = chainProbes.Select(item => item.Line.StartPoint.ToNullablePoint2F()).ToArray();
			var startPointsCam2 = chainProbes.Select(item => item.Line.EndPoint.ToNullablePoint2F()).ToArray();

			var startPointMm = new DoublePoint(pointMapper.ReconstructPoint(startPointsCam1));
			var endPointMm = new DoublePoint(pointMapper.ReconstructPoint(startPointsCam2));

			// Spacing and divider count come from the first probe only, so chainProbes must not be
			// empty.
			var sectionLength = chainProbes[0].OriginalGaugeLength / chainProbes[0].GaugeSpan;
			var dividedLine = CreateDividedLine(startPointMm, endPointMm, sectionLength, chainProbes[0].Dividers.Length);

			InitTracker(pointMapper, refFrameData, dividedLine, customTemplateSize);
		}

		private DividedLine CreateDividedLine(DoublePoint startPointMm, DoublePoint endPointMm, double sectionLength, int dividerCount)
		{
			// The divided line is given by its midpoint and unit direction rather than its ends;
			// for example, ends (0,0) and (10,0) give midpoint (5,0) and direction (1,0).
			var midPointMm = ((startPointMm + endPointMm) * 0.5);
			var direction = (endPointMm - startPointMm).GetNormalized();

			// Two less than the probe's divider count is passed as an unsigned count; for example,
			// 7 dividers pass 5.
			return DividedLine.Create(midPointMm.ToPoint3(), direction.ToPoint3(), sectionLength, (uint)(dividerCount - 2));
		}

		private void InitTracker(PointMapper pointMapper, System.Collections.Generic.IReadOnlyList<CountedRef<CameraFrameData>> refFrameData, DividedLine dividedLine, Size? customTemplateSize)
		{
			if (pointMapper == null) throw new ArgumentNullException("pointMapper");
			if (refFrameData == null) throw new ArgumentNullException("refFrameData");
			if (dividedLine == null) throw new ArgumentNullException("dividedLine");
			// InitTracker may run only once per instance, because each constructor calls it
			// exactly once.
			if (_tracker != null) throw new InvalidOperationException("Tracker is already initialized!");

			// Holds one array per reference frame, each sized to the divided line's Dividers
			// count, so Compute can replace the entries by camera index.
			this.ComputedImagePoints = refFrameData.Select(item => new DoublePoint[dividedLine.Dividers]).ToArray();

			var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
			var options = new TensileTrackingOptions()
			{
				SceneOptions =
				{
					SequenceCorrelationOptions = computationSettings.CorrelationParameters.GetInTimeDicCorrelationOptions()
				}
			};
			// A custom template size overrides only the template size taken from the correlation
			// settings.
			if (customTemplateSize != null)
			{
				options.SceneOptions.SequenceCorrelationOptions.TemplateSize = customTemplateSize.Value.ToTemplateSize();
			}
			options.TrackerParams = new TensileTrackerParams()
			{
				RelativeRequiredSections = computationSettings.CorrelationParameters.TensileTrackerParameters.RelativeRequiredSections
			};

			// The reference images are taken from each frame's Value in list order.
			_tracker = ScenePointTracker.CreateTensileTestingTracker(options, pointMapper, refFrameData.Select(item => item.Value.GetDicImage()).ToArray(), dividedLine);
		}

		public DoublePoint[][] ComputedImagePoints { get; private set; }

		public void Compute(System.Collections.Generic.IList<CountedRef<CameraFrameData>> defFrameData)
		{
			if (defFrameData == null) throw new ArgumentNullException("defFrameData");
			if (_tracker == null)
				throw new InvalidOperationException("Tracker is not initialized!");

			// The tracker advances with the deformed images in list order, and positions are read
			// back only after that step.
			_tracker.ComputeNext(defFrameData.Select(item => item.Value.GetDicImage()).ToArray(), _cancellationToken);

			// idx is both the slot in ComputedImagePoints and the unsigned camera index given to
			// GetCurrentImagePositions; each slot gets a new array.
			for (uint idx = 0; idx < ComputedImagePoints.Length; ++idx)
			{
				ComputedImagePoints[idx] = _tracker.GetCurrentImagePositions(idx).Select(item => new DoublePoint(item)).ToArray();
			}
		}

		public void CancelAsync()
		{
			this._cancellationToken.RequestCancellation();
		}

		public void Dispose()
		{
			this._cancellationToken.Dispose();
			this._tracker.Dispose();
		}
	}
}
