// Stand-in for OpenGLCanvas2DProps.Overlays.CompositeMarkersOverlay (the renderer's point-probe layer, not served):
// composite markers whose main marker (with its width markers) or width markers can be dragged.
using System;
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class CompositeMarkersOverlay : GLOverlayBase
    {
        public CompositeMarkersOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<MarkerSelectedEventArgs> MarkerSelected;

        public event EventHandler<CompositeMarkerChangedEventArgs> MarkerMoved;

        public ComponentList<CompositeMarker> CompositeMarkers { get; } = new ComponentList<CompositeMarker>(() => new CompositeMarker());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (CompositeMarker marker in CompositeMarkers)
            {
                marker.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            return TakePress(CompositeMarkers.Count, id => Hit(id, input), id => MarkerSelected?.Invoke(this, new MarkerSelectedEventArgs(input.Button, id, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input)
        {
            CompositeMarker marker = CompositeMarkers[id];
            if (marker.IsWidthTrackingEnabled && marker.IsEnabled)
            {
                foreach (bool first in new[] { true, false })
                {
                    if ((first ? marker.FirstWidthMarker : marker.SecondWidthMarker).HitTest(input.Location, input.PixelSize))
                    {
                        return drag =>
                        {
                            marker.DragWidthMarker(first, drag.Location);
                            Raise(id, marker);
                        };
                    }
                }
            }

            if (!marker.MainMarker.HitTest(input.Location, input.PixelSize))
            {
                return null;
            }

            return drag =>
            {
                marker.Move(Draw2D.Subtract(drag.Location, marker.Position));
                Raise(id, marker);
            };
        }

        private void Raise(int id, CompositeMarker marker)
        {
            PointF? first = marker.IsWidthTrackingEnabled ? marker.FirstWidthMarker.Position : (PointF?)null;
            PointF? second = marker.IsWidthTrackingEnabled ? marker.SecondWidthMarker.Position : (PointF?)null;
            MarkerMoved?.Invoke(this, new CompositeMarkerChangedEventArgs(id, marker.Position, first, second));
        }
    }
}
