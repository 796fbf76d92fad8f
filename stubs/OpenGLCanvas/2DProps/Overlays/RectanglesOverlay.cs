// Stand-in for OpenGLCanvas2DProps.Overlays.RectanglesOverlay (the renderer's neck-gauge layer, not served):
// composite rectangles. Dragging an end of the dividing line moves that end, dragging a width marker moves it, dragging
// an end of the rectangle along the dividing line resizes it there, and dragging its inside moves it all.
using System;
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class RectanglesOverlay : GLOverlayBase
    {
        public RectanglesOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<RectangleSelectedEventArgs> RectangleSelected;

        public event EventHandler<RectangleChangedEventArgs> RectangleMoved;

        public event EventHandler<RectangleExpandedEventArgs> RectangleExpanded;

        public event EventHandler<WidthLineChangedEventArgs> WidthMarkerMoved;

        public ComponentList<CompositeRect> Rectangles { get; } = new ComponentList<CompositeRect>(() => new CompositeRect());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (CompositeRect rectangle in Rectangles)
            {
                rectangle.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            return TakePress(Rectangles.Count, id => Hit(id, input), id => RectangleSelected?.Invoke(this, new RectangleSelectedEventArgs(input.Button, id, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input)
        {
            CompositeRect rectangle = Rectangles[id];
            if (!rectangle.IsEnabled)
            {
                return null;
            }

            PointF location = input.Location;
            for (int w = 0; w < rectangle.AnchorMarkers.Count; w++)
            {
                CompositeMarker marker = rectangle.AnchorMarkers[w];
                foreach (NamedMarker end in new[] { marker.FirstWidthMarker, marker.SecondWidthMarker })
                {
                    if (marker.WidthLine.IsEnabled && end.HitTest(location, input.PixelSize))
                    {
                        int widthLine = w;
                        return drag =>
                        {
                            end.Position = drag.Location;
                            WidthMarkerMoved?.Invoke(this, new WidthLineChangedEventArgs(id, widthLine, marker.FirstWidthMarker.Position, marker.SecondWidthMarker.Position));
                        };
                    }
                }
            }

            foreach (NamedMarker end in new[] { rectangle.DividingLine.StartMarker, rectangle.DividingLine.EndMarker })
            {
                if (!rectangle.DividingLine.HideEndpoints && end.HitTest(location, input.PixelSize))
                {
                    return drag =>
                    {
                        end.Position = drag.Location;
                        RaiseMoved(id, rectangle);
                    };
                }
            }

            if (rectangle.ShowOnlyLines || rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return rectangle.DividingLine.HitTest(location, input.Tolerance(6)) ? MoveAll(id, rectangle) : null;
            }

            RectangleF bounds = rectangle.Bounds;
            float tolerance = input.Tolerance(6);
            bool horizontal = rectangle.DividingLineDir == LineDirection.Horizontal;
            float along = horizontal ? location.X - rectangle.Position.X : location.Y - rectangle.Position.Y;
            float across = horizontal ? location.Y - rectangle.Position.Y : location.X - rectangle.Position.X;
            float halfAlong = rectangle.SizeAlongDividingLine / 2;
            float halfAcross = (horizontal ? rectangle.Height : rectangle.Width) / 2;
            if (Math.Abs(Math.Abs(along) - halfAlong) <= tolerance && Math.Abs(across) <= halfAcross + tolerance)
            {
                return drag =>
                {
                    PointF d = Draw2D.Subtract(drag.Location, rectangle.Position);
                    float size = 2 * Math.Abs(horizontal ? d.X : d.Y);
                    if (horizontal)
                    {
                        rectangle.Width = size;
                    }
                    else
                    {
                        rectangle.Height = size;
                    }

                    RectangleExpanded?.Invoke(this, new RectangleExpandedEventArgs(id, size));
                };
            }

            bounds.Inflate(tolerance, tolerance);
            return bounds.Contains(location) ? MoveAll(id, rectangle) : null;
        }

        private Action<CanvasInput> MoveAll(int id, CompositeRect rectangle)
        {
            PointF center = rectangle.Position;
            PointF start = rectangle.DividingLine.StartMarker.Position, end = rectangle.DividingLine.EndMarker.Position;
            return drag =>
            {
                PointF delta = Draw2D.Subtract(drag.Location, drag.PressLocation);
                rectangle.Position = Draw2D.Add(center, delta);
                rectangle.PositionDividingLine(Draw2D.Add(start, delta), Draw2D.Add(end, delta));
                RaiseMoved(id, rectangle);
            };
        }

        private void RaiseMoved(int id, CompositeRect rectangle)
        {
            RectangleMoved?.Invoke(this, new RectangleChangedEventArgs(id, rectangle.Position, rectangle.Width, rectangle.Height,
                rectangle.DividingLine.StartMarker.Position, rectangle.DividingLine.EndMarker.Position));
        }
    }
}
