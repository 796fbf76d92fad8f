// Stand-in for OpenGLCanvas2DProps.Overlays.LinesOverlay (the renderer's line-probe layer, not served): marker lines
// whose end markers, dividing markers, width markers or whole body can be dragged; every drag moves the line and
// tells the new positions.
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class LinesOverlay : GLOverlayBase
    {
        public LinesOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>A press on a line (on any of its markers or its body).</summary>
        public event EventHandler<LineSelectedEventArgs> LineSelected;

        /// <summary>A line, an end marker or a width marker dragged.</summary>
        public event EventHandler<LineChangedEventArgs> MarkerMoved;

        /// <summary>A dividing marker dragged on its own.</summary>
        public event EventHandler<DividingMarkerChangedEventArgs> DividingMarkerMoved;

        public ComponentList<MarkerLine> Lines { get; } = new ComponentList<MarkerLine>(() => new MarkerLine());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (MarkerLine line in Lines)
            {
                line.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            return TakePress(Lines.Count, id => Hit(id, input), id => LineSelected?.Invoke(this, new LineSelectedEventArgs(input.Button, id, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input)
        {
            MarkerLine line = Lines[id];
            PointF location = input.Location;
            if (line.IsWidthTrackingEnabled)
            {
                foreach (bool first in new[] { true, false })
                {
                    NamedMarker widthMarker = first ? line.MiddleMarker.FirstWidthMarker : line.MiddleMarker.SecondWidthMarker;
                    if (widthMarker.HitTest(location, input.PixelSize))
                    {
                        return drag =>
                        {
                            line.UpdateMiddle();
                            line.MiddleMarker.DragWidthMarker(first, drag.Location);
                            Raise(id, line, line.MiddleMarker.Position, 0.5);
                        };
                    }
                }
            }

            if (line.StartMarker.HitTest(location, input.PixelSize))
            {
                return drag => MoveEnd(id, line, line.StartMarker, drag.Location, 0);
            }

            if (line.EndMarker.HitTest(location, input.PixelSize))
            {
                return drag => MoveEnd(id, line, line.EndMarker, drag.Location, 1);
            }

            if (line.EditDividingMarkers)
            {
                int divider = Array.FindIndex(line.DividingMarkers, m => m.HitTest(location, input.PixelSize));
                if (divider >= 0)
                {
                    return drag =>
                    {
                        line.DividingMarkers[divider].Position = drag.Location;
                        DividingMarkerMoved?.Invoke(this, new DividingMarkerChangedEventArgs(id, divider, drag.Location));
                    };
                }
            }

            if (!line.StartMarker.IsShown || !line.EndMarker.IsShown
                || Draw2D.DistanceToSegment(location, line.StartMarker.Position, line.EndMarker.Position, out float along) > input.Tolerance(line.LineWidth + 4))
            {
                return null;
            }

            // The whole line moves with the mouse; it tells where along it it was grabbed.
            double relative = Math.Max(1e-3, Math.Min(1 - 1e-3, along));
            PointF[] pressed = line.Points.Select(m => m.Position).ToArray();
            PointF[] widthPressed = { line.MiddleMarker.FirstWidthMarker.Position, line.MiddleMarker.SecondWidthMarker.Position };
            return drag =>
            {
                PointF delta = Draw2D.Subtract(drag.Location, drag.PressLocation);
                NamedMarker[] points = line.Points;
                for (int i = 0; i < points.Length && i < pressed.Length; i++)
                {
                    points[i].Position = Draw2D.Add(pressed[i], delta);
                }

                line.MiddleMarker.FirstWidthMarker.Position = Draw2D.Add(widthPressed[0], delta);
                line.MiddleMarker.SecondWidthMarker.Position = Draw2D.Add(widthPressed[1], delta);
                Raise(id, line, drag.Location, relative);
            };
        }

        private void MoveEnd(int id, MarkerLine line, NamedMarker marker, PointF location, double relative)
        {
            marker.Position = location;
            if (line.IsWidthTrackingEnabled)
            {
                line.RepositionWidthMarkers();
            }

            Raise(id, line, location, relative);
        }

        private void Raise(int id, MarkerLine line, PointF location, double relative)
        {
            PointF? first = line.IsWidthTrackingEnabled ? line.MiddleMarker.FirstWidthMarker.Position : (PointF?)null;
            PointF? second = line.IsWidthTrackingEnabled ? line.MiddleMarker.SecondWidthMarker.Position : (PointF?)null;
            MarkerMoved?.Invoke(this, new LineChangedEventArgs(id, line.StartMarker.Position, line.EndMarker.Position, location, relative,
                line.DividingMarkers.Select(m => m.Position).ToArray(), first, second));
        }
    }
}
