// Stand-in for OpenGLCanvas2DProps.Components.ColoredPolygon, ValuedPolygon and ValuedPolygonDisplayMode (the
// renderer's polygons, not served): a polygon of nodes filled with one colour, and a triangulated grid of nodes
// coloured by their values through a colour scale.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Components
{
    public enum ValuedPolygonDisplayMode
    {
        ColorMapVisible,
        ColorMapHidden,
        Colored
    }

    public class ColoredPolygon
    {
        public ComponentList<NodeMarker> Nodes { get; } = new ComponentList<NodeMarker>(() => new NodeMarker());

        public string Name { get; set; } = string.Empty;

        public Color BaseColor { get; set; } = Color.Green;

        public bool HideNodes { get; set; }

        /// <summary>A polygon being entered is drawn open (without its closing edge).</summary>
        public bool IsUnfinished { get; set; }

        internal PointF[] Outline => Nodes.Where(n => n.IsShown).Select(n => n.Position).ToArray();

        internal void Draw(Canvas2DContext context, int opacity)
        {
            PointF[] outline = Outline;
            Draw2D.Polygon(context, outline, Draw2D.WithAlpha(BaseColor, opacity), Draw2D.WithAlpha(Color.FromArgb(60, BaseColor), opacity), !IsUnfinished);
            if (!HideNodes)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    NodeMarker node = Nodes[i];
                    Color color = i == 0 ? node.FirstMarkerColor : i == Nodes.Count - 1 ? node.LastMarkerColor : node.MarkerColor;
                    node.Draw(context, color, opacity, 7);
                }
            }

            if (outline.Length > 0)
            {
                Draw2D.Label(context, outline[0], Name, Draw2D.WithAlpha(BaseColor, opacity));
            }
        }
    }

    public class ValuedPolygon
    {
        private uint[] _indices = new uint[0];
        private PointF[] _primaryVectors = new PointF[0];

        public ComponentList<NodeMarker> Nodes { get; } = new ComponentList<NodeMarker>(() => new NodeMarker());

        public string Name { get; set; } = string.Empty;

        public ValuedPolygonDisplayMode DisplayMode { get; set; }

        public float ScaleMin { get; set; }

        public float ScaleMax { get; set; }

        /// <summary>Values wrap around the colour scale (as phases do).</summary>
        public bool CircularScaleEnabled { get; set; }

        public bool VectorDotsVisible { get; set; }

        public bool VectorsBidirectional { get; set; }

        /// <summary>The node nearest to the last click on the polygon, or -1.</summary>
        public int AutoSelectedNodeId { get; internal set; } = -1;

        /// <summary>Triangles, three node indices each.</summary>
        public void SetIndices(uint[] indices)
        {
            _indices = indices ?? new uint[0];
        }

        /// <summary>One vector per node (image units).</summary>
        public void SetPrimaryVectors(PointF[] vectors)
        {
            _primaryVectors = vectors ?? new PointF[0];
        }

        internal IEnumerable<PointF[]> Triangles() => TriangleIndices().Select(t => t.Select(i => Nodes[(int)i].Position).ToArray());

        /// <summary>Whether the point is on a triangle or next to a node; sets AutoSelectedNodeId to the nearest node.</summary>
        internal bool HitTest(PointF location, float tolerance)
        {
            bool hit = Triangles().Any(t => Draw2D.Contains(t, location));
            int nearest = -1;
            float best = float.MaxValue;
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].IsShown)
                {
                    float d = Draw2D.Distance(Nodes[i].Position, location);
                    if (d < best)
                    {
                        best = d;
                        nearest = i;
                    }
                }
            }

            hit |= best <= tolerance;
            if (hit)
            {
                AutoSelectedNodeId = nearest;
            }

            return hit;
        }

        internal void Draw(Canvas2DContext context, ManagedTexture colorScale, int opacity)
        {
            bool colored = DisplayMode == ValuedPolygonDisplayMode.ColorMapVisible;
            foreach (uint[] triangle in TriangleIndices())
            {
                PointF[] points = triangle.Select(i => Nodes[(int)i].Position).ToArray();
                Color fill = Color.Empty;
                if (colored)
                {
                    float[] values = triangle.Select(i => Nodes[(int)i].Value).Where(v => v != float.MinValue).ToArray();
                    fill = values.Length == 0 ? Color.Empty : Draw2D.WithAlpha(ColorOf(values.Average(), colorScale), opacity);
                }
                else if (DisplayMode == ValuedPolygonDisplayMode.Colored)
                {
                    fill = Draw2D.WithAlpha(Color.FromArgb(60, Color.Green), opacity);
                }

                Draw2D.Polygon(context, points, Draw2D.WithAlpha(Color.FromArgb(90, Color.White), opacity), fill);
            }

            for (int i = 0; i < Nodes.Count; i++)
            {
                NodeMarker node = Nodes[i];
                node.Draw(context, node.MarkerColor, opacity, VectorDotsVisible || node.Appearance != NodeAppearanceType.Default ? 4 : 2);
                if (i < _primaryVectors.Length && node.IsShown)
                {
                    Draw2D.Vector(context, node.Position, _primaryVectors[i], Draw2D.WithAlpha(Color.White, opacity), VectorsBidirectional);
                }
            }

            PointF[] shown = Nodes.Where(n => n.IsShown).Select(n => n.Position).ToArray();
            if (shown.Length > 0)
            {
                RectangleF bounds = Draw2D.Bounds(shown);
                Draw2D.Label(context, new PointF(bounds.Left, bounds.Top), Name, Draw2D.WithAlpha(Color.White, opacity));
            }
        }

        private IEnumerable<uint[]> TriangleIndices()
        {
            for (int i = 0; i + 2 < _indices.Length; i += 3)
            {
                uint[] t = { _indices[i], _indices[i + 1], _indices[i + 2] };
                if (t.All(n => n < Nodes.Count && Nodes[(int)n].IsShown))
                {
                    yield return t;
                }
            }
        }

        private Color ColorOf(float value, ManagedTexture colorScale)
        {
            float range = ScaleMax - ScaleMin;
            float t = range == 0 ? 0.5f : (value - ScaleMin) / range;
            if (CircularScaleEnabled)
            {
                t -= (float)Math.Floor(t);
            }

            return colorScale != null ? colorScale.Sample(t) : Color.FromArgb((int)(255 * Math.Max(0, Math.Min(1, t))), 0, (int)(255 * (1 - Math.Max(0, Math.Min(1, t)))));
        }
    }
}
