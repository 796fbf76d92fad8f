/*
 * Finds marker positions in the latest camera frame. SetFrame passes frames to a frame provider.
 * Detect takes a local copy, reads the current marker settings and runs the finder for the
 * configured marker type, turning each point into a DoublePoint. Dispose releases the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation.PatternFinding;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
    public class MarkerDetector : IMarkerDetector, IDisposable
    {
        public void Dispose()
        {
            _frameProvider.Dispose();
        }

        /// <summary>
        /// suggestedNames is always set to an empty array. An empty point array is returned when no
        /// frame is available.
        /// </summary>
        public DoublePoint[] Detect(out string[] suggestedNames, IPxToMmPointConverter converter)
        {
            // The using block disposes the local frame copy after detection, whichever branch
            // runs.
            using (var frame = _frameProvider.GetLocalFrameCopy())
            {
                suggestedNames = new string[0];

                if (frame == null)
                {
                    return new DoublePoint[0];
                }

                // Settings are read on every call, so changes take effect at the next detection.
                var markerOptions = SettingsLocator.Instance.GetSettings<ComputationSettings>().MarkerDetectionParameters;
                var mat = frame.Value.AsMatrix();
                List<DoublePoint> detected;

                switch (markerOptions.Type)
                {
                    case MarkerDetectorType.CircleMarker:
                        using (var f = new CircleMarkerFinder())
                        {
                            detected = f.Find(mat).Select(p => new DoublePoint(p)).ToList();
                        }
                        break;
                    case MarkerDetectorType.Cross:
                        detected = new CrossFinder().Find(mat).Select(p => new DoublePoint(p)).ToList();
                        break;
                    case MarkerDetectorType.Dot:
                        detected = new DotsFinder().Find(mat).Select(p => new DoublePoint(p)).ToList();
                        break;
                    case MarkerDetectorType.Line:
                        // Lengths set in millimetres are turned into pixels and truncated to int
                        // when a converter is given. They are written into the settings'
                        // LineOptions before the base options are built. Without a converter, any
                        // length from 1 up is accepted.
                        if (converter != null)
                        {
                            var minLineLengthPx = converter.ConvertMmToPx(markerOptions.LineOptions.MinLineLengthMm);
                            var maxLineLengthPx = converter.ConvertMmToPx(markerOptions.LineOptions.MaxLineLengthMm);
                            markerOptions.LineOptions.MinLineLength = (int)minLineLengthPx;
                            markerOptions.LineOptions.MaxLineLength = (int)maxLineLengthPx;
                        }
                        else
                        {
                            markerOptions.LineOptions.MinLineLength = 1;
                            markerOptions.LineOptions.MaxLineLength = int.MaxValue;
                        }

                        var arr = new LineDetector().Detect(mat, markerOptions.LineOptions.GetBaseOptions());
                        // A null result from the line detector gives an empty list.
                        detected = arr?.Select(p => new DoublePoint(p)).ToList() ?? new List<DoublePoint>();

                        break;
                    case MarkerDetectorType.Edge:
                        var opts = markerOptions.EdgeOptions;
                        // Center is stored as a fraction of the image size; (0.5, 0.25) on a
                        // 640x480 frame gives (320, 120).
                        var center = new Point2<float>(opts.Center.X * mat.Width, opts.Center.Y * mat.Height);
                        // The search vector has length MaxDistanceFromCenter, along Y for a
                        // vertical direction and along X otherwise.
                        var direction = new Vector2<float>(0f, 0f);

                        if (opts.Direction == LocalizedOrientation.Vertical)
                        {
                            direction.Y = (float)opts.MaxDistanceFromCenter;
                        }
                        else
                        {
                            direction.X = (float)opts.MaxDistanceFromCenter;
                        }

                        detected = new List<DoublePoint>();
                        // Edges are searched from the center toward center minus direction and
                        // toward center plus direction, each capped at its own count. Points
                        // before the center come first in the result.
                        if (opts.BeforeCenterCount > 0)
                        {
                            var foundPoints = EdgeDetection.Detect(mat, center, center - direction);
                            detected.AddRange(foundPoints.Take((int) opts.BeforeCenterCount).Select(a => new DoublePoint(a)));
                        }

                        if (opts.AfterCenterCount > 0)
                        {
                            var foundPoints = EdgeDetection.Detect(mat, center, center + direction);
                            detected.AddRange(foundPoints.Take((int) opts.AfterCenterCount).Select(a => new DoublePoint(a)));
                        }

                        break;
                    case MarkerDetectorType.MarkedLine:
                        detected = new MarkedLineFinder().Find(mat).Select(p => new DoublePoint(p)).ToList();
                        break;
                    // An unrecognized marker type yields no points.
                    default:
                        detected = new List<DoublePoint>();
                        break;
                }

                return detected.ToArray();
            }
        }

        public void SetFrame(CountedRef<CameraFrameData> frame)
        {
            _frameProvider.SetFrame(frame);
        }

        /// <summary>
        /// Owned by this detector and disposed in Dispose.
        /// </summary>
        private readonly ThreadSafeFrameProvider _frameProvider = new ThreadSafeFrameProvider();
    }
}
