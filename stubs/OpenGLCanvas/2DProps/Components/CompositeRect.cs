// Stand-in for OpenGLCanvas2DProps.Components.CompositeRect (the renderer's neck-gauge rectangle, not served): a
// rectangle around a centre with a dividing line through it and anchor markers whose width lines cross it.
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Components
{
    public class CompositeRect
    {
        public CompositeRect()
        {
            DividingLine.StartMarker.MarkerColor = DividingLine.EndMarker.MarkerColor = DefaultCircleColor;
            DividingLine.LineColor = DefaultCircleColor;
        }

        public static Color DefaultCircleColor { get; } = Color.Yellow;

        public string Name { get; set; } = string.Empty;

        public bool IsEnabled { get; set; } = true;

        /// <summary>The centre of the rectangle.</summary>
        public PointF Position { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public Color SquareColor { get; set; } = Color.FromArgb(50, 255, 255, 0);

        /// <summary>When true, only the dividing and width lines are drawn, not the rectangle.</summary>
        public bool ShowOnlyLines { get; set; }

        public LineDirection DividingLineDir { get; set; }

        public SimpleLine DividingLine { get; } = new SimpleLine();

        /// <summary>Anchor markers; the width line of each crosses the rectangle.</summary>
        public ComponentList<CompositeMarker> AnchorMarkers { get; } = new ComponentList<CompositeMarker>(() => new CompositeMarker());

        internal RectangleF Bounds => new RectangleF(Position.X - Width / 2, Position.Y - Height / 2, Width, Height);

        /// <summary>Puts the dividing line between the given points.</summary>
        public void PositionDividingLine(PointF start, PointF end)
        {
            DividingLine.StartMarker.Position = start;
            DividingLine.EndMarker.Position = end;
        }

        /// <summary>Gives every width line the default look again.</summary>
        public void NormalizeLineSettings()
        {
            foreach (CompositeMarker marker in AnchorMarkers)
            {
                marker.WidthLine.LineWidth = MarkerLine.DefaultLineWidth;
                marker.WidthLine.LineColor = Color.Blue;
                marker.WidthLine.HideEndpoints = true;
                marker.FirstWidthMarker.MarkerColor = marker.SecondWidthMarker.MarkerColor = DefaultCircleColor;
            }
        }

        /// <summary>The extent of the rectangle along the dividing line's direction.</summary>
        internal float SizeAlongDividingLine => DividingLineDir == LineDirection.Horizontal ? Width : Height;

        internal void Draw(Canvas2DContext context, int opacity)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!ShowOnlyLines && Width > 0 && Height > 0)
            {
                RectangleF r = Bounds;
                Draw2D.Polygon(context, new[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) },
                    Draw2D.WithAlpha(Color.FromArgb(255, SquareColor), opacity), Draw2D.WithAlpha(SquareColor, opacity));
                Draw2D.Label(context, new PointF(r.Left, r.Top), Name, Draw2D.WithAlpha(DefaultCircleColor, opacity));
            }
            else
            {
                Draw2D.Label(context, DividingLine.StartMarker.Position, Name, Draw2D.WithAlpha(DefaultCircleColor, opacity));
            }

            DividingLine.Draw(context, opacity);
            foreach (CompositeMarker marker in AnchorMarkers)
            {
                if (marker.WidthLine.IsEnabled)
                {
                    marker.WidthLine.Draw(context, opacity);
                    marker.FirstWidthMarker.Draw(context, opacity, false);
                    marker.SecondWidthMarker.Draw(context, opacity, false);
                }

                marker.MainMarker.Draw(context, opacity);
            }
        }
    }
}
