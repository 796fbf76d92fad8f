using System;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// A width found across the specimen: from one edge to the other.
    /// </summary>
    public struct Width
    {
        public Width(Point2<double> startPoint, Point2<double> endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point2<double> StartPoint { get; }

        public Point2<double> EndPoint { get; }
    }

    public partial class WidthDetector
    {
        /// <summary>
        /// Detector of the widths at the reference sections (from each start point to its end point). The edges
        /// are searched on grey-value profiles averaged over the PAE size across the section (edge method) or over
        /// the correlation template's height (correlation method).
        /// </summary>
        unsafe public WidthDetector(Point2<double>[] startPoints, Point2<double>[] endPoints, WidthDetectorOptions options, CorrelationOptions correlationOptions)
        {
            if (startPoints == null) throw new ArgumentNullException(nameof(startPoints));
            if (endPoints == null) throw new ArgumentNullException(nameof(endPoints));
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (correlationOptions == null) throw new ArgumentNullException(nameof(correlationOptions));
            if (startPoints.Length != endPoints.Length)
                throw new ArgumentException("One end point is needed for each start point.", nameof(endPoints));
            int strip = options.Method == WidthDetectionMethod.Correlation ? correlationOptions.TemplateSize.Height : options.PaeSize;
            m_native = dic.WidthDetector.Create(startPoints, endPoints, options.UseAnchorPointToGetPerpendicularLocation, strip);
        }

        /// <summary>
        /// The width at each reference section in the image, the sections placed along the current axis line
        /// (lineStart to lineEnd); null where a section's edges are not found.
        /// </summary>
        unsafe public Width?[] Detect(DicImage image, Point2<double> lineStart, Point2<double> lineEnd, CancellationToken cancellationToken)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            return GetNative()->Detect(image.Matrix, lineStart, lineEnd, () => cancellationToken != null && cancellationToken.IsCancellationRequested)
                .Select(e => e == null ? (Width?)null : new Width(e[0], e[1]))
                .ToArray();
        }
    }
}
