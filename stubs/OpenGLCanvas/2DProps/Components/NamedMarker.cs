// Stand-in for OpenGLCanvas2DProps.Components.NamedMarker (the renderer's marker, not served): a point of an
// overlay with its name, info text, colour, size and correlation template, drawn as a circle with a cross.
using System.Drawing;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class NamedMarker
    {
        public NamedMarker()
        {
        }

        public NamedMarker(PointF position)
        {
            Position = position;
        }

        /// <summary>The size of markers in window pixels.</summary>
        public static float DefaultSize { get; } = 11f;

        public static Color DefaultColor { get; } = Color.Yellow;

        public PointF Position { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Info { get; set; } = string.Empty;

        /// <summary>A disabled marker is neither drawn nor hit.</summary>
        public bool IsEnabled { get; set; } = true;

        public Color MarkerColor { get; set; } = DefaultColor;

        /// <summary>Diameter in window pixels.</summary>
        public float Size { get; set; } = DefaultSize;

        /// <summary>Pen width in window pixels.</summary>
        public float Width { get; set; } = 1.5f;

        /// <summary>The correlation template around the marker, in image units; empty draws none.</summary>
        public SizeF TemplateSize { get; set; }

        public Color TemplateColor { get; set; } = Color.White;

        public bool TemplateHidden { get; set; }

        /// <summary>Image units per window pixel when last drawn, for hit tolerances.</summary>
        internal float PixelSize { get; set; } = 1f;

        internal bool IsShown => IsEnabled && Draw2D.IsValid(Position);

        /// <summary>Whether <paramref name="location"/> (image coordinates) is on the marker.</summary>
        public bool HitTest(PointF location)
        {
            return IsShown && Draw2D.Distance(location, Position) <= (Size / 2 + 3) * PixelSize;
        }

        internal bool HitTest(PointF location, float pixelSize)
        {
            PixelSize = pixelSize;
            return HitTest(location);
        }

        internal void Draw(Canvas2DContext context, int opacity, bool showLabels = true)
        {
            PixelSize = context.PixelSize;
            if (!IsShown)
            {
                return;
            }

            if (!TemplateHidden)
            {
                Draw2D.Template(context, Position, TemplateSize, Draw2D.WithAlpha(TemplateColor, opacity));
            }

            Draw2D.Marker(context, Position, Draw2D.WithAlpha(MarkerColor, opacity), Size, Width);
            if (showLabels)
            {
                string text = string.IsNullOrEmpty(Info) ? Name : string.IsNullOrEmpty(Name) ? Info : Name + " " + Info;
                Draw2D.Label(context, Position, text, Draw2D.WithAlpha(MarkerColor, opacity));
            }
        }
    }
}
