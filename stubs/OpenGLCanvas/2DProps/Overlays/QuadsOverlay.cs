// Stand-in for OpenGLCanvas2DProps.Overlays.QuadsOverlay (the renderer's strain-gauge layer, not served): quads that
// move when dragged by their first corner or inside, and turn about their centre when dragged by another corner.
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class QuadsOverlay : GLOverlayBase
    {
        public QuadsOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<QuadSelectedEventArgs> QuadSelected;

        /// <summary>A quad was moved; tells the new position of its first corner.</summary>
        public event EventHandler<QuadChangedEventArgs> MarkerMoved;

        public event EventHandler<QuadRotatedEventArgs> QuadRotated;

        public ComponentList<MarkerQuad> Quads { get; } = new ComponentList<MarkerQuad>(() => new MarkerQuad());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (MarkerQuad quad in Quads)
            {
                quad.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            return TakePress(Quads.Count, id => Hit(id, input), id => QuadSelected?.Invoke(this, new QuadSelectedEventArgs(input.Button, id, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input)
        {
            MarkerQuad quad = Quads[id];
            if (!quad.IsEnabled)
            {
                return null;
            }

            NamedMarker[] corners = quad.Corners;
            NamedMarker corner = corners.Skip(1).FirstOrDefault(m => m.HitTest(input.Location, input.PixelSize));
            if (corner != null)
            {
                PointF last = input.Location;
                return drag =>
                {
                    PointF center = quad.GetCenter();
                    double turn = Math.Atan2(drag.Location.Y - center.Y, drag.Location.X - center.X) - Math.Atan2(last.Y - center.Y, last.X - center.X);
                    last = drag.Location;
                    float cos = (float)Math.Cos(turn), sin = (float)Math.Sin(turn);
                    foreach (NamedMarker m in corners)
                    {
                        PointF d = Draw2D.Subtract(m.Position, center);
                        m.Position = new PointF(center.X + d.X * cos - d.Y * sin, center.Y + d.X * sin + d.Y * cos);
                    }

                    QuadRotated?.Invoke(this, new QuadRotatedEventArgs(id, (float)-turn));
                };
            }

            if (!quad.Marker0.HitTest(input.Location, input.PixelSize) && !quad.Contains(input.Location))
            {
                return null;
            }

            PointF[] pressed = corners.Select(m => m.Position).ToArray();
            return drag =>
            {
                PointF delta = Draw2D.Subtract(drag.Location, drag.PressLocation);
                for (int i = 0; i < corners.Length; i++)
                {
                    corners[i].Position = Draw2D.Add(pressed[i], delta);
                }

                quad.SetCenter(null);
                MarkerMoved?.Invoke(this, new QuadChangedEventArgs(id, quad.Marker0.Position));
            };
        }
    }
}
