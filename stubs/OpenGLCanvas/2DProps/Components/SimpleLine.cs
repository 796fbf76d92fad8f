// Stand-in for OpenGLCanvas2DProps.Components.SimpleLine (the renderer's plain line, not served): a line between two
// markers with its colour and an optional text.
using System.Drawing;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class SimpleLine
    {
        public SimpleLine()
            : this(new NamedMarker(), new NamedMarker())
        {
        }

        public SimpleLine(NamedMarker startMarker, NamedMarker endMarker)
        {
            StartMarker = startMarker;
            EndMarker = endMarker;
        }

        public NamedMarker StartMarker { get; }

        public NamedMarker EndMarker { get; }

        public Color LineColor { get; set; } = Color.Yellow;

        public float LineWidth { get; set; } = 1.5f;

        /// <summary>When true, only the line is drawn, not its end markers.</summary>
        public bool HideEndpoints { get; set; }

        public bool IsEnabled { get; set; } = true;

        public string Text { get; set; } = string.Empty;

        internal bool HitTest(PointF location, float tolerance)
        {
            return IsEnabled && Draw2D.IsValid(StartMarker.Position) && Draw2D.IsValid(EndMarker.Position)
                && Draw2D.DistanceToSegment(location, StartMarker.Position, EndMarker.Position, out _) <= tolerance;
        }

        internal void Draw(Canvas2DContext context, int opacity)
        {
            if (!IsEnabled)
            {
                return;
            }

            Draw2D.Line(context, StartMarker.Position, EndMarker.Position, Draw2D.WithAlpha(LineColor, opacity), LineWidth);
            if (!HideEndpoints)
            {
                StartMarker.Draw(context, opacity);
                EndMarker.Draw(context, opacity);
            }
            else
            {
                StartMarker.PixelSize = EndMarker.PixelSize = context.PixelSize;
            }

            Draw2D.Label(context, Draw2D.Lerp(StartMarker.Position, EndMarker.Position, 0.5f), Text, Draw2D.WithAlpha(LineColor, opacity));
        }
    }
}
