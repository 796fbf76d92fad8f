// Stand-in for OpenGLCanvas2DProps.Components.MarkerLine (the renderer's probe line, not served): a line between a
// start and an end marker, with a middle label, arrows, optional width markers across its middle and optional
// dividing markers that split it into segments (or gauges spanning several dividers).
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class MarkerLine
    {
        public MarkerLine()
            : this(new NamedMarker(), new NamedMarker())
        {
        }

        public MarkerLine(NamedMarker startMarker, NamedMarker endMarker)
        {
            StartMarker = startMarker;
            EndMarker = endMarker;
            MiddleMarker.MainMarker.Size = DefaultWidthMarkerSize;
            MiddleMarker.MainMarker.Width = DefaultWidthMarkerWidth;
        }

        public static Color DefaultLineColor { get; } = Color.Yellow;

        /// <summary>Pen width in window pixels.</summary>
        public static float DefaultLineWidth { get; } = 1.5f;

        public static float DefaultWidthMarkerSize { get; } = 7f;

        public static float DefaultWidthMarkerWidth { get; } = 1f;

        public NamedMarker StartMarker { get; internal set; }

        public NamedMarker EndMarker { get; }

        /// <summary>True when the start marker is shared with another line (moved together).</summary>
        public bool StartMarkerShared { get; set; }

        /// <summary>The marker in the middle of the line that holds the width markers.</summary>
        public CompositeMarker MiddleMarker { get; } = new CompositeMarker();

        public Color LineColor { get; set; } = DefaultLineColor;

        public float LineWidth { get; set; } = DefaultLineWidth;

        public string MiddleLabel { get; set; } = string.Empty;

        public bool StartsWithArrow { get; set; }

        public bool EndsWithArrow { get; set; }

        /// <summary>Labels are drawn even while the canvas hides labels.</summary>
        public bool AlwaysShowLabels { get; set; }

        /// <summary>Number of peaks of a force gauge; drawn as a note at the middle of the line.</summary>
        public int NumberOfPeaks { get; set; }

        public bool IsWidthTrackingEnabled
        {
            get => MiddleMarker.IsWidthTrackingEnabled;
            set => MiddleMarker.IsWidthTrackingEnabled = value;
        }

        public NamedMarker[] DividingMarkers { get; private set; } = new NamedMarker[0];

        /// <summary>Segments between consecutive points (start, dividers, end), or gauges spanning several of them.</summary>
        public MarkerLine[] LineSegments { get; private set; } = new MarkerLine[0];

        /// <summary>Further gauges (see CreateExtraSegments).</summary>
        public MarkerLine[] ExtraLineSegments { get; private set; } = new MarkerLine[0];

        /// <summary>Whether dividing markers can be dragged on their own.</summary>
        public bool EditDividingMarkers { get; set; }

        internal bool IsShown => StartMarker.IsShown || EndMarker.IsShown;

        /// <summary>Splits the line by <paramref name="count"/> dividing markers into count + 1 segments.</summary>
        public void DivideLine(int count)
        {
            DivideLine(count, 1);
        }

        /// <summary>
        /// Puts <paramref name="count"/> dividing markers on the line (evenly, until they are positioned) and makes
        /// segments that each span <paramref name="span"/> consecutive points of start, dividers and end.
        /// </summary>
        public void DivideLine(int count, int span)
        {
            DividingMarkers = Enumerable.Range(0, Math.Max(count, 0))
                .Select(i => new NamedMarker(Draw2D.Lerp(StartMarker.Position, EndMarker.Position, (i + 1f) / (count + 1))) { MarkerColor = StartMarker.MarkerColor })
                .ToArray();
            LineSegments = CreateSegments(span);
        }

        /// <summary>Adds segments that each span <paramref name="span"/> consecutive points.</summary>
        public void CreateExtraSegments(int span)
        {
            ExtraLineSegments = CreateSegments(span);
        }

        /// <summary>Puts the width markers at the given points (across the middle of the line).</summary>
        public void ForceWidthPoints(PointF first, PointF second)
        {
            UpdateMiddle();
            MiddleMarker.ForceWidthPoints(first, second);
        }

        /// <summary>Puts the width markers at their distances across the middle of the line.</summary>
        public void RepositionWidthMarkers()
        {
            UpdateMiddle();
            MiddleMarker.RepositionWidthMarkers();
        }

        /// <summary>Moves the middle marker to the middle of the line and turns its width direction across the line.</summary>
        internal void UpdateMiddle()
        {
            PointF a = StartMarker.Position, b = EndMarker.Position;
            MiddleMarker.Position = Draw2D.Lerp(a, b, 0.5f);
            MiddleMarker.WidthDirection = new PointF(-(b.Y - a.Y), b.X - a.X);
        }

        internal NamedMarker[] Points => new[] { StartMarker }.Concat(DividingMarkers).Concat(new[] { EndMarker }).ToArray();

        internal void Draw(Canvas2DContext context, int opacity)
        {
            StartMarker.PixelSize = EndMarker.PixelSize = context.PixelSize;
            Color lineColor = Draw2D.WithAlpha(LineColor, opacity);
            if (StartMarker.IsShown && EndMarker.IsShown)
            {
                Draw2D.Line(context, StartMarker.Position, EndMarker.Position, lineColor, LineWidth, StartsWithArrow, EndsWithArrow);
                foreach (MarkerLine segment in LineSegments.Concat(ExtraLineSegments).Where(s => s.LineColor != DefaultLineColor || s.LineWidth != DefaultLineWidth))
                {
                    Draw2D.Line(context, segment.StartMarker.Position, segment.EndMarker.Position, Draw2D.WithAlpha(segment.LineColor, opacity), segment.LineWidth);
                }

                PointF middle = Draw2D.Lerp(StartMarker.Position, EndMarker.Position, 0.5f);
                string text = NumberOfPeaks > 0 && string.IsNullOrEmpty(MiddleLabel) ? NumberOfPeaks.ToString() : MiddleLabel;
                Draw2D.Label(context, middle, text, lineColor, AlwaysShowLabels);
                foreach (MarkerLine segment in LineSegments.Where(s => !string.IsNullOrEmpty(s.MiddleLabel)))
                {
                    Draw2D.Label(context, Draw2D.Lerp(segment.StartMarker.Position, segment.EndMarker.Position, 0.5f), segment.MiddleLabel, lineColor, AlwaysShowLabels);
                }
            }

            StartMarker.Draw(context, opacity);
            EndMarker.Draw(context, opacity);
            foreach (NamedMarker divider in DividingMarkers)
            {
                divider.Draw(context, opacity);
            }

            if (IsWidthTrackingEnabled)
            {
                MiddleMarker.Position = Draw2D.Lerp(StartMarker.Position, EndMarker.Position, 0.5f);
                MiddleMarker.MainMarker.PixelSize = context.PixelSize;
                MiddleMarker.WidthLine.Draw(context, opacity);
                MiddleMarker.FirstWidthMarker.Draw(context, opacity, false);
                MiddleMarker.SecondWidthMarker.Draw(context, opacity, false);
                if (MiddleMarker.MainMarker.IsEnabled)
                {
                    Draw2D.Marker(context, MiddleMarker.Position, Draw2D.WithAlpha(MiddleMarker.MainMarker.MarkerColor, opacity), MiddleMarker.MainMarker.Size, MiddleMarker.MainMarker.Width);
                }
            }
        }

        private MarkerLine[] CreateSegments(int span)
        {
            NamedMarker[] points = Points;
            span = Math.Max(span, 1);
            return Enumerable.Range(0, Math.Max(points.Length - span, 0))
                .Select(i => new MarkerLine(points[i], points[i + span]))
                .ToArray();
        }
    }
}
