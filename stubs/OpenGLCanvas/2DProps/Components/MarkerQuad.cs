// Stand-in for the renderer's strain-gauge quad (component of OpenGLCanvas2DProps.Overlays.QuadsOverlay, not
// served): four corner markers (0, X, Y, XY) with axis labels, a centre and two vectors from it.
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class MarkerQuad
    {
        private PointF? _center;

        public NamedMarker Marker0 { get; } = new NamedMarker();

        public NamedMarker MarkerX { get; } = new NamedMarker();

        public NamedMarker MarkerY { get; } = new NamedMarker();

        public NamedMarker MarkerXy { get; } = new NamedMarker();

        public bool IsEnabled { get; set; } = true;

        public string Name { get; set; } = string.Empty;

        public string AxisXLabel { get; set; } = string.Empty;

        public string AxisYLabel { get; set; } = string.Empty;

        public Color TemplateColor { get; set; } = Color.White;

        /// <summary>The correlation template around the centre, in image units; empty draws none.</summary>
        public SizeF TemplateSize { get; set; }

        public PointF PrimaryVector { get; set; }

        public PointF SecondaryVector { get; set; }

        internal NamedMarker[] Corners => new[] { Marker0, MarkerX, MarkerXy, MarkerY };

        /// <summary>Sets the centre; null makes it the mean of the corners.</summary>
        public void SetCenter(PointF? center)
        {
            _center = center;
        }

        public PointF GetCenter()
        {
            if (_center.HasValue)
            {
                return _center.Value;
            }

            NamedMarker[] corners = Corners;
            return new PointF(corners.Average(m => m.Position.X), corners.Average(m => m.Position.Y));
        }

        internal bool Contains(PointF location) => Draw2D.Contains(Corners.Select(m => m.Position).ToArray(), location);

        internal void Draw(Canvas2DContext context, int opacity)
        {
            if (!IsEnabled)
            {
                return;
            }

            Color color = Draw2D.WithAlpha(Color.Yellow, opacity);
            Draw2D.Polygon(context, Corners.Select(m => m.Position), color, Color.Empty);
            foreach (NamedMarker corner in Corners)
            {
                corner.Draw(context, opacity);
            }

            PointF center = GetCenter();
            Draw2D.Template(context, center, TemplateSize, Draw2D.WithAlpha(TemplateColor, opacity));
            Draw2D.Vector(context, center, PrimaryVector, Draw2D.WithAlpha(Color.Red, opacity), true);
            Draw2D.Vector(context, center, SecondaryVector, Draw2D.WithAlpha(Color.Blue, opacity), true);
            Draw2D.Label(context, Draw2D.Lerp(Marker0.Position, MarkerX.Position, 0.5f), AxisXLabel, color);
            Draw2D.Label(context, Draw2D.Lerp(Marker0.Position, MarkerY.Position, 0.5f), AxisYLabel, color);
            Draw2D.Label(context, center, Name, color);
        }
    }
}
