// Stand-in for OpenGLCanvas2DProps.Overlays.MonoAreaOverlay (the renderer's area layer, not served): polygons filled
// with one colour; a node, or a whole polygon by its inside or edges, can be dragged.
using System;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class MonoAreaOverlay : GLOverlayBase
    {
        public MonoAreaOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<PolygonSelectedEventArgs> PolygonSelected;

        /// <summary>A node (or, with NodeId -1, the whole polygon) was dragged; the nodes hold the new positions.</summary>
        public event EventHandler<PolygonChangedEventArgs> NodeMoved;

        public ComponentList<ColoredPolygon> ColoredPolygons { get; } = new ComponentList<ColoredPolygon>(() => new ColoredPolygon());

        internal override void Draw(Canvas2DContext context)
        {
            foreach (ColoredPolygon polygon in ColoredPolygons)
            {
                polygon.Draw(context, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            int node = -1;
            return TakePress(ColoredPolygons.Count, id => Hit(id, input, out node),
                id => PolygonSelected?.Invoke(this, new PolygonSelectedEventArgs(input.Button, id, node, input.Location)));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input, out int node)
        {
            ColoredPolygon polygon = ColoredPolygons[id];
            float tolerance = input.Tolerance(7);
            node = -1;
            for (int i = polygon.Nodes.Count - 1; i >= 0 && !polygon.HideNodes; i--)
            {
                if (polygon.Nodes[i].IsShown && Draw2D.Distance(polygon.Nodes[i].Position, input.Location) <= tolerance)
                {
                    node = i;
                    int index = i;
                    return drag =>
                    {
                        polygon.Nodes[index].Position = drag.Location;
                        NodeMoved?.Invoke(this, new PolygonChangedEventArgs(id, index, drag.Location));
                    };
                }
            }

            PointF[] outline = polygon.Outline;
            bool onEdge = Enumerable.Range(0, outline.Length)
                .Any(i => Draw2D.DistanceToSegment(input.Location, outline[i], outline[(i + 1) % outline.Length], out _) <= tolerance);
            if (!onEdge && !(outline.Length > 2 && Draw2D.Contains(outline, input.Location)))
            {
                return null;
            }

            PointF[] pressed = polygon.Nodes.Select(n => n.Position).ToArray();
            return drag =>
            {
                PointF delta = Draw2D.Subtract(drag.Location, drag.PressLocation);
                for (int i = 0; i < polygon.Nodes.Count && i < pressed.Length; i++)
                {
                    polygon.Nodes[i].Position = Draw2D.Add(pressed[i], delta);
                }

                NodeMoved?.Invoke(this, new PolygonChangedEventArgs(id, -1, drag.Location));
            };
        }
    }
}
