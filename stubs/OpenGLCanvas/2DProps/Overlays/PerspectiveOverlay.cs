// Stand-in for OpenGLCanvas2DProps.Overlays.PerspectiveOverlay (the renderer's 2D coordinate-system layer, not
// served): the quad of an origin marker, an X, a Y and an XY marker with the two axes drawn from the origin; the
// markers can be dragged.
using System;
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;

namespace OpenGLCanvas2DProps.Overlays
{
    public class PerspectiveOverlay : GLOverlayBase
    {
        public PerspectiveOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>A marker was dragged (0: origin, 1: X, 2: Y, 3: XY).</summary>
        public event EventHandler<PerspectiveChangedEventArgs> MarkerMoved;

        /// <summary>A press on the system.</summary>
        public event EventHandler<CanvasMouseEventArgs> PerspectiveSelected;

        public NamedMarker Marker0 { get; } = new NamedMarker { Name = "0" };

        public NamedMarker MarkerX { get; } = new NamedMarker { Name = "X" };

        public NamedMarker MarkerY { get; } = new NamedMarker { Name = "Y" };

        public NamedMarker MarkerXy { get; } = new NamedMarker();

        /// <summary>Drawn at the middle of the X axis.</summary>
        public string AxisLabel { get; set; } = string.Empty;

        /// <summary>Drawn at the middle of the quad.</summary>
        public string CentralLabel { get; set; } = string.Empty;

        public Color QuadColor { get; set; } = Color.DodgerBlue;

        /// <summary>The colour of the axes.</summary>
        public Color SecondaryColor { get; set; } = Color.DarkBlue;

        public Color TextColor { get; set; } = Color.Yellow;

        private NamedMarker[] Markers => new[] { Marker0, MarkerX, MarkerY, MarkerXy };

        internal override void Draw(Canvas2DContext context)
        {
            NamedMarker[] quad = { Marker0, MarkerX, MarkerXy, MarkerY };
            Draw2D.Polygon(context, Array.ConvertAll(quad, m => m.Position), Fade(QuadColor), Fade(Color.FromArgb(40, QuadColor)));
            Draw2D.Line(context, Marker0.Position, MarkerX.Position, Fade(SecondaryColor), 3f, false, true);
            Draw2D.Line(context, Marker0.Position, MarkerY.Position, Fade(SecondaryColor), 3f, false, true);
            foreach (NamedMarker marker in Markers)
            {
                marker.Draw(context, Opacity);
            }

            Draw2D.Label(context, Draw2D.Lerp(Marker0.Position, MarkerX.Position, 0.5f), AxisLabel, Fade(TextColor));
            Draw2D.Label(context, Draw2D.Lerp(Marker0.Position, MarkerXy.Position, 0.5f), CentralLabel, Fade(TextColor));
        }

        internal override bool MouseDown(CanvasInput input)
        {
            NamedMarker[] markers = Markers;
            int id = Array.FindLastIndex(markers, m => m.HitTest(input.Location, input.PixelSize));
            bool inside = Draw2D.Contains(new[] { Marker0.Position, MarkerX.Position, MarkerXy.Position, MarkerY.Position }, input.Location);
            if (id < 0 && !inside)
            {
                return false;
            }

            if (id >= 0)
            {
                DragAction = drag =>
                {
                    markers[id].Position = drag.Location;
                    MarkerMoved?.Invoke(this, new PerspectiveChangedEventArgs(id, drag.Location));
                };
            }

            if (SelectionEnabled)
            {
                PerspectiveSelected?.Invoke(this, input.ToCanvasMouseEventArgs());
            }

            return true;
        }
    }
}
