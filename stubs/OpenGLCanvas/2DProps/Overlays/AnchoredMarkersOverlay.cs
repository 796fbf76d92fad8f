// Stand-in for OpenGLCanvas2DProps.Overlays.AnchoredMarkersOverlay (the renderer's point-group layer, not served):
// anchored markers whose main marker (with its anchors) or single anchors can be dragged.
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class AnchoredMarkersOverlay : GLOverlayBase
    {
        public AnchoredMarkersOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<AnchoredMarkerSelectedEventArgs> MarkerSelected;

        public event EventHandler<AnchoredMarkerChangedEventArgs> MarkerMoved;

        public ComponentList<AnchoredMarker> AnchoredMarkers { get; } = new ComponentList<AnchoredMarker>(() => new AnchoredMarker());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (AnchoredMarker marker in AnchoredMarkers)
            {
                marker.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            int anchor = -1;
            return TakePress(AnchoredMarkers.Count, id => Hit(id, input, out anchor),
                id => MarkerSelected?.Invoke(this, new AnchoredMarkerSelectedEventArgs(input.Button, id, anchor, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input, out int anchor)
        {
            AnchoredMarker marker = AnchoredMarkers[id];
            int count = marker.AnchorLines.Count;
            anchor = Enumerable.Range(0, count).Reverse().Where(i => marker[i].HitTest(input.Location, input.PixelSize)).DefaultIfEmpty(-1).First();
            if (anchor >= 0)
            {
                int index = anchor;
                return drag =>
                {
                    marker[index].Position = drag.Location;
                    MarkerMoved?.Invoke(this, new AnchoredMarkerChangedEventArgs(id, index, marker.Position, drag.Location));
                };
            }

            if (!marker.MainMarker.HitTest(input.Location, input.PixelSize))
            {
                return null;
            }

            PointF[] pressed = Enumerable.Range(0, count).Select(i => marker[i].Position).ToArray();
            PointF pressedMain = marker.Position;
            return drag =>
            {
                PointF delta = Draw2D.Subtract(drag.Location, drag.PressLocation);
                marker.Position = Draw2D.Add(pressedMain, delta);
                for (int i = 0; i < pressed.Length && i < marker.AnchorLines.Count; i++)
                {
                    marker[i].Position = Draw2D.Add(pressed[i], delta);
                }

                MarkerMoved?.Invoke(this, new AnchoredMarkerChangedEventArgs(id, -1, marker.Position, marker.Position));
            };
        }
    }
}
