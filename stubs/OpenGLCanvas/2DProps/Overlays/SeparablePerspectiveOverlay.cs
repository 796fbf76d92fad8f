// Stand-in for OpenGLCanvas2DProps.Overlays.SeparablePerspectiveOverlay (the renderer's 3D coordinate-system layer
// in a camera view, not served): an origin marker and an X and a Y axis line, each of which can start at the origin
// (sharing its marker) or on its own; the markers can be dragged.
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;

namespace OpenGLCanvas2DProps.Overlays
{
    public class SeparablePerspectiveOverlay : GLOverlayBase
    {
        public SeparablePerspectiveOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
            XAxis.EndsWithArrow = YAxis.EndsWithArrow = true;
        }

        /// <summary>A marker was dragged; the markers hold the new positions.</summary>
        public event EventHandler SystemChanged;

        /// <summary>A press on the system.</summary>
        public event EventHandler<CanvasMouseEventArgs> SystemSelected;

        public NamedMarker Origin { get; } = new NamedMarker { Name = "0" };

        public MarkerLine XAxis { get; } = new MarkerLine();

        public MarkerLine YAxis { get; } = new MarkerLine();

        public Color SystemColor { get; set; } = Color.Yellow;

        public Color TextColor { get; set; } = Color.Yellow;

        /// <summary>Makes the origin marker the start of <paramref name="axis"/>.</summary>
        public void AttachAxisLineToOrigin(MarkerLine axis)
        {
            axis.StartMarker = Origin;
            axis.StartMarkerShared = true;
            Changed();
        }

        /// <summary>Gives <paramref name="axis"/> a start marker of its own (at the origin at first).</summary>
        public void SeparateAxisLineFromOrigin(MarkerLine axis)
        {
            if (axis.StartMarkerShared || ReferenceEquals(axis.StartMarker, Origin))
            {
                axis.StartMarker = new NamedMarker(Origin.Position) { MarkerColor = Origin.MarkerColor };
                axis.StartMarkerShared = false;
                Changed();
            }
        }

        internal override void Draw(Canvas2DContext context)
        {
            foreach (MarkerLine axis in new[] { XAxis, YAxis })
            {
                axis.LineColor = SystemColor;
                axis.Draw(context, Opacity);
            }

            Origin.Draw(context, Opacity);
        }

        internal override bool MouseDown(CanvasInput input)
        {
            NamedMarker[] markers = new[] { Origin, XAxis.StartMarker, XAxis.EndMarker, YAxis.StartMarker, YAxis.EndMarker }.Distinct().ToArray();
            NamedMarker hit = markers.FirstOrDefault(m => m.HitTest(input.Location, input.PixelSize));
            bool onAxis = new[] { XAxis, YAxis }.Any(a => Draw2D.DistanceToSegment(input.Location, a.StartMarker.Position, a.EndMarker.Position, out _) <= input.Tolerance(4));
            if (hit == null && !onAxis)
            {
                return false;
            }

            if (hit != null)
            {
                DragAction = drag =>
                {
                    hit.Position = drag.Location;
                    SystemChanged?.Invoke(this, EventArgs.Empty);
                };
            }

            if (SelectionEnabled)
            {
                SystemSelected?.Invoke(this, input.ToCanvasMouseEventArgs());
            }

            return true;
        }
    }
}
