/*
 * Measures widths by running one WidthDetector for each group of reference width lines. The
 * constructor reads detection and correlation options from settings, optionally overriding the
 * template size, and builds a detector only for groups with at least one valid line. TrackWidth
 * detects widths along each given line and maps the results back to the positions of the reference
 * lines.
 */
using System;
using System.Drawing;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Misc;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Trackers
{
	internal class WidthTracker : IDisposable
	{
		/// <summary>
		/// An entry stays null when its group had no valid reference line; TrackWidth and Dispose
		/// both check for that.
		/// </summary>
		private readonly WidthDetector[] _detectors;
		/// <summary>
		/// Kept so that detector output, which covers only valid lines, can be mapped back to the
		/// full per-group layout.
		/// </summary>
		private readonly DoubleLine[][] _referenceWidthLines;
		private readonly CancellationToken _cancellationToken = new CancellationToken();

		public WidthTracker(DoubleLine[][] widthLines, Size? customTemplateSize)
		{
			var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
			var widthDetectorOptions = computationSettings.WidthMeasurementParameters.WidthDetectionParameters.ToDicOptions();

			var inTimeOptions = computationSettings.CorrelationParameters.IncrementalCorrelationParameters;
			var correlationOptions = computationSettings.WidthMeasurementParameters.WidthCorrelationParameters.ToDicOptions(inTimeOptions);
			if (customTemplateSize != null)
			{
				correlationOptions.TemplateSize = customTemplateSize.Value.ToTemplateSize();
			}

			_referenceWidthLines = widthLines;
			_detectors = new WidthDetector[widthLines.Length];
			for (int i = 0; i < widthLines.Length; i++)
			{
				var currentLines = widthLines[i];
				if (currentLines.Any(a => a.IsValid))
				{
					var pllLines = currentLines.Where(l => l.IsValid).ToArray();
					_detectors[i] = new WidthDetector(pllLines.Select(a => a.StartPoint.ToPoint2()).ToArray(),
						pllLines.Select(a => a.EndPoint.ToPoint2()).ToArray(),
						widthDetectorOptions, correlationOptions);
				}
			}
		}

		public void Dispose()
		{
			for (int i = 0; i < _detectors.Length; i++)
			{
				if (_detectors[i] != null)
				{
					_detectors[i].Dispose();
					// Entries are set to null after disposal, so a second Dispose skips them.
					_detectors[i] = null;
				}
			}

			_cancellationToken.Dispose();
		}

		public DoubleLine[][] TrackWidth(CountedRef<CameraFrameData> frame, DoubleLine[] lines)
		{
			if (lines == null) throw new ArgumentNullException("lines");

			var result = new DoubleLine[lines.Length][];

			for (int i = 0; i < lines.Length; i++)
			{
				var line = lines[i];
				// Group i is skipped, leaving result[i] null, when its line is invalid or it has
				// no detector; lines must be indexed like the reference groups.
				if (line.IsValid && _detectors[i] != null)
				{
					Width?[] detectedWidths;
					// Detection reads the image through a copy of the frame reference that is
					// disposed right after the call.
					using (var frameCopy = frame.Copy())
					{
						detectedWidths = _detectors[i].Detect(frameCopy.Value.GetDicImage(),
															  line.StartPoint.ToPoint2(), line.EndPoint.ToPoint2(), _cancellationToken);
					}

					result[i] = new DoubleLine[_referenceWidthLines[i].Length];
					// The index advances only over valid reference lines, matching how the
					// detector was built. For example, with validity [true, false, true],
					// detections 0 and 1 fill slots 0 and 2.
					int validWidthIdx = 0;
					for (int j = 0; j < _referenceWidthLines[i].Length; j++)
					{
						if (_referenceWidthLines[i][j].IsValid)
						{
							var width = detectedWidths[validWidthIdx];
							// A missing detection leaves the slot unset.
							if (width.HasValue)
							{
								result[i][j] = new DoubleLine(new DoublePoint(width.Value.StartPoint),
															  new DoublePoint(width.Value.EndPoint));
							}
							validWidthIdx++;
						}
					}
				}
			}

			return result;
		}

		internal void CancelAsync()
		{
			_cancellationToken.RequestCancellation();
		}
	}
}
