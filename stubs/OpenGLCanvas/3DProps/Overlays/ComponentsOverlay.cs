// Stand-in for OpenGLCanvas3DProps.Overlays.ComponentsOverlay (the renderer's 3D scene layer, not served): nodes,
// lines, polylines, meshes (grid areas and surfaces) and spheres, drawn far to near with plain GDI+ fills: meshes
// coloured by value through the colour scale, by their images or in one colour, as their appearance asks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Overlays
{
    public class ComponentsOverlay : GLOverlay3DBase
    {
        private const int MaxImageMappedTriangles = 64;
        private CountedRef<ManagedTexture> _colorScaleTexture;
        private PointF3D[] _reference = new PointF3D[0];

        public ComponentsOverlay(OpenGLCanvas3D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public ComponentList<NodeComponent> Nodes { get; } = new ComponentList<NodeComponent>(() => new NodeComponent());

        public ComponentList<LineComponent> Lines { get; } = new ComponentList<LineComponent>(() => new LineComponent());

        public ComponentList<PolylineComponent> Polylines { get; } = new ComponentList<PolylineComponent>(() => new PolylineComponent());

        public ComponentList<OuterPolygon> OuterPolys { get; } = new ComponentList<OuterPolygon>(() => new OuterPolygon());

        public ComponentList<InnerPolygon> InnerPolys { get; } = new ComponentList<InnerPolygon>(() => new InnerPolygon());

        public ComponentList<SphereComponent> Spheres { get; } = new ComponentList<SphereComponent>(() => new SphereComponent());

        /// <summary>All components: nodes, lines, polylines, surfaces, grid areas, spheres.</summary>
        public IEnumerable<GLComponentBase> Components =>
            Nodes.Cast<GLComponentBase>().Concat(Lines).Concat(Polylines).Concat(OuterPolys).Concat(InnerPolys).Concat(Spheres);

        public PolygonVisibilityType PolygonVisibility { get; set; }

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get => _colorScaleTexture;
            set => SetTexture(ref _colorScaleTexture, value);
        }

        internal override IEnumerable<PointF3D> ScenePoints => ShownComponents.SelectMany(c => c.ScenePoints).Concat(_reference);

        private IEnumerable<GLComponentBase> ShownComponents => Components.Where(c => c.Visible
            && !(c is InnerPolygon && PolygonVisibility == PolygonVisibilityType.SurfacesOnly)
            && !(c is OuterPolygon && PolygonVisibility == PolygonVisibilityType.AreasOnly));

        /// <summary>The scene as it is now is the reference: the bounding box keeps covering it.</summary>
        public void SetAsReference()
        {
            PointF3D[] points = ShownComponents.SelectMany(c => c.ScenePoints).ToArray();
            _reference = points.Length == 0
                ? new PointF3D[0]
                : new[]
                {
                    new PointF3D(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                    new PointF3D(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
                };
        }

        public override void Dispose()
        {
            ColorScaleTexture = null;
            base.Dispose();
        }

        internal override void Draw(Canvas3DContext context)
        {
            var triangles = new List<Triangle>();
            foreach (InnerPolygon polygon in InnerPolys.Where(p => p.Visible && PolygonVisibility != PolygonVisibilityType.SurfacesOnly))
            {
                AddInnerPolygon(context, polygon, triangles);
            }

            foreach (OuterPolygon polygon in OuterPolys.Where(p => p.Visible && PolygonVisibility != PolygonVisibilityType.AreasOnly))
            {
                foreach (uint[] t in polygon.Triangles(polygon.Indices))
                {
                    Color fill = !polygon.OverrideColor.IsEmpty ? polygon.OverrideColor : TextureColor(polygon.ImageTexture?.Value, polygon, t);
                    triangles.Add(new Triangle(context, polygon, t, fill, polygon.DisplayOutline ? Color.FromArgb(90, Color.Black) : Color.Empty,
                        polygon.OverrideColor.IsEmpty ? polygon.ImageTexture?.Value : null));
                }
            }

            bool sort = InnerPolys.All(p => p.TriangleZOrderingEnabled);
            IEnumerable<Triangle> ordered = sort ? triangles.OrderByDescending(t => t.Depth) : (IEnumerable<Triangle>)triangles;
            bool mapImages = triangles.Count(t => t.Image != null) <= MaxImageMappedTriangles;
            foreach (Triangle triangle in ordered)
            {
                triangle.Draw(context.Graphics, mapImages, Opacity);
            }

            foreach (MeshBase mesh in InnerPolys.Cast<MeshBase>().Concat(OuterPolys).Where(m => m.Visible))
            {
                DrawVectors(context, mesh.Nodes, mesh.PrimaryVectors, Color.Red, mesh.VectorsBidirectional);
                if (mesh is OuterPolygon outer)
                {
                    DrawVectors(context, mesh.Nodes, outer.SecondaryVectors, Color.Blue, false);
                }
            }

            foreach (SphereComponent sphere in Spheres.Where(s => s.Visible && GLComponentBase.IsValid(s.Position)))
            {
                PointF c = context.Project(sphere.Position);
                float r = sphere.Radius * context.Canvas.Zoom;
                using (var brush = new SolidBrush(Fade(Color.FromArgb(80, Color.SkyBlue))))
                {
                    context.Graphics.FillEllipse(brush, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
            }

            foreach (LineComponent line in Lines.Where(l => l.Visible))
            {
                DrawSegment(context, line.StartNode, line.EndNode, line.LineColor);
                if (!line.PlainLineOnly)
                {
                    DrawNode(context, line.StartNode);
                    DrawNode(context, line.EndNode);
                    Label(context, Mid(line.StartNode.Position, line.EndNode.Position), line.Name);
                }
            }

            foreach (PolylineComponent polyline in Polylines.Where(p => p.Visible))
            {
                NodeComponent[] points = polyline.Points.Where(n => n.Visible).ToArray();
                for (int i = 0; i + 1 < points.Length; i++)
                {
                    DrawSegment(context, points[i], points[i + 1], Color.SaddleBrown);
                    if (polyline.DivisionLabels != null && i < polyline.DivisionLabels.Length)
                    {
                        Label(context, Mid(points[i].Position, points[i + 1].Position), polyline.DivisionLabels[i]);
                    }
                }

                foreach (NodeComponent node in polyline.Points)
                {
                    DrawNode(context, node);
                }
            }

            foreach (NodeComponent node in Nodes)
            {
                DrawNode(context, node);
                if (node.Visible)
                {
                    DrawVector(context, node.Position, node.Vector, Color.Red, false);
                }
            }
        }

        private void AddInnerPolygon(Canvas3DContext context, InnerPolygon polygon, List<Triangle> triangles)
        {
            InnerPolygonAppearanceType look = polygon.Appearance;
            bool pointsOnly = look == InnerPolygonAppearanceType.ColorOnly || look == InnerPolygonAppearanceType.GrayOnly;
            if (pointsOnly)
            {
                foreach (NodeComponent node in polygon.Nodes.Where(n => n.Visible))
                {
                    Color color = look == InnerPolygonAppearanceType.GrayOnly ? Color.Gray : ValueColor(node.Value, polygon);
                    Dot(context, node.Position, color, 4);
                }

                return;
            }

            bool wireframe = look.ToString().StartsWith("Wireframe", StringComparison.Ordinal);
            for (int g = 0; g < polygon.IndexGroups.Length; g++)
            {
                ManagedTexture image = polygon.ImageTextures[g]?.Value;
                foreach (uint[] t in polygon.Triangles(polygon.IndexGroups[g]))
                {
                    Color fill;
                    switch (look)
                    {
                        case InnerPolygonAppearanceType.Wireframe:
                        case InnerPolygonAppearanceType.WireframeOnly:
                            fill = Color.Empty;
                            break;
                        case InnerPolygonAppearanceType.Gray:
                        case InnerPolygonAppearanceType.WireframeSolid:
                            fill = Color.LightGray;
                            break;
                        case InnerPolygonAppearanceType.TextureOnly:
                        case InnerPolygonAppearanceType.WireframeTexture:
                            fill = TextureColor(image, polygon, t);
                            break;
                        case InnerPolygonAppearanceType.SurfaceTexture:
                        case InnerPolygonAppearanceType.DisplayImagePlusValues:
                            fill = Blend(TextureColor(image, polygon, t), ValueColor(t.Average(i => polygon.Nodes[(int)i].Value), polygon));
                            break;
                        default:
                            fill = ValueColor(t.Average(i => polygon.Nodes[(int)i].Value), polygon);
                            break;
                    }

                    bool mapped = look == InnerPolygonAppearanceType.TextureOnly || look == InnerPolygonAppearanceType.WireframeTexture;
                    triangles.Add(new Triangle(context, polygon, t, fill, wireframe ? Color.FromArgb(200, Color.DimGray) : Color.Empty, mapped ? image : null));
                }
            }
        }

        private Color ValueColor(double value, InnerPolygon polygon)
        {
            if (value <= float.MinValue / 2)
            {
                return Color.Gray;
            }

            float range = polygon.MaxValue - polygon.MinValue;
            float t = range == 0 ? 0.5f : (float)((value - polygon.MinValue) / range);
            ManagedTexture scale = _colorScaleTexture?.Value;
            return scale != null ? scale.Sample(t) : Color.FromArgb((int)(255 * Math.Max(0, Math.Min(1, t))), 0, (int)(255 * (1 - Math.Max(0, Math.Min(1, t)))));
        }

        private static Color TextureColor(ManagedTexture image, MeshBase mesh, uint[] triangle)
        {
            if (image == null)
            {
                return Color.LightGray;
            }

            return image.PixelAt(triangle.Average(i => mesh.Nodes[(int)i].UVs.X), triangle.Average(i => mesh.Nodes[(int)i].UVs.Y));
        }

        private static Color Blend(Color a, Color b) => Color.FromArgb((a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2);

        private static PointF3D Mid(PointF3D a, PointF3D b) => new PointF3D((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);

        private void DrawSegment(Canvas3DContext context, NodeComponent a, NodeComponent b, Color color)
        {
            if (a.Visible && b.Visible && GLComponentBase.IsValid(a.Position) && GLComponentBase.IsValid(b.Position))
            {
                using (var pen = new Pen(Fade(color), 2f))
                {
                    context.Graphics.DrawLine(pen, context.Project(a.Position), context.Project(b.Position));
                }
            }
        }

        private void DrawNode(Canvas3DContext context, NodeComponent node)
        {
            if (!node.Visible || !GLComponentBase.IsValid(node.Position))
            {
                return;
            }

            Dot(context, node.Position, node.IsSelected ? Color.White : Color.Yellow, node.Size);
            Label(context, node.Position, node.Name);
        }

        private void Dot(Canvas3DContext context, PointF3D position, Color color, float size)
        {
            PointF p = context.Project(position);
            using (var brush = new SolidBrush(Fade(color)))
            {
                context.Graphics.FillEllipse(brush, p.X - size / 2, p.Y - size / 2, size, size);
            }
        }

        private void Label(Canvas3DContext context, PointF3D position, string text)
        {
            if (string.IsNullOrEmpty(text) || context.HideLabels || !GLComponentBase.IsValid(position))
            {
                return;
            }

            PointF p = context.Project(position);
            using (var brush = new SolidBrush(Fade(Color.Black)))
            {
                context.Graphics.DrawString(text, context.Font, brush, p.X + 5, p.Y + 3);
            }
        }

        private void DrawVectors(Canvas3DContext context, IList<NodeComponent> nodes, PointF3D[] vectors, Color color, bool bidirectional)
        {
            for (int i = 0; i < nodes.Count && i < vectors.Length; i++)
            {
                if (nodes[i].Visible)
                {
                    DrawVector(context, nodes[i].Position, vectors[i], color, bidirectional);
                }
            }
        }

        private void DrawVector(Canvas3DContext context, PointF3D from, PointF3D vector, Color color, bool bidirectional)
        {
            if (!GLComponentBase.IsValid(from) || !GLComponentBase.IsValid(vector) || vector.Length == 0)
            {
                return;
            }

            float m = context.VectorMultiplier;
            using (var pen = new Pen(Fade(color), 1.5f) { CustomEndCap = new AdjustableArrowCap(3, 4) })
            {
                PointF start = context.Project(from);
                context.Graphics.DrawLine(pen, start, context.Project(from + vector * m));
                if (bidirectional)
                {
                    context.Graphics.DrawLine(pen, start, context.Project(from - vector * m));
                }
            }
        }

        /// <summary>A projected triangle with its fill (and image) and outline.</summary>
        private sealed class Triangle
        {
            private readonly PointF[] _screen;
            private readonly PointF[] _uv;
            private readonly Color _fill;
            private readonly Color _outline;

            public Triangle(Canvas3DContext context, MeshBase mesh, uint[] nodes, Color fill, Color outline, ManagedTexture image)
            {
                var depths = new float[3];
                _screen = new PointF[3];
                _uv = new PointF[3];
                for (int i = 0; i < 3; i++)
                {
                    NodeComponent node = mesh.Nodes[(int)nodes[i]];
                    _screen[i] = context.Project(node.Position, out depths[i]);
                    _uv[i] = node.UVs;
                }

                Depth = depths.Average();
                _fill = fill;
                _outline = outline;
                Image = image;
            }

            public float Depth { get; }

            public ManagedTexture Image { get; }

            public void Draw(Graphics g, bool mapImage, int opacity)
            {
                if (mapImage && Image?.Image != null && DrawImage(g))
                {
                    // drawn
                }
                else if (!_fill.IsEmpty)
                {
                    using (var brush = new SolidBrush(Color.FromArgb(_fill.A * opacity / 255, _fill)))
                    {
                        g.FillPolygon(brush, _screen);
                    }
                }

                if (!_outline.IsEmpty)
                {
                    using (var pen = new Pen(Color.FromArgb(_outline.A * opacity / 255, _outline)))
                    {
                        g.DrawPolygon(pen, _screen);
                    }
                }
            }

            /// <summary>Draws the image part between the texture coordinates onto the triangle (an affine map).</summary>
            private bool DrawImage(Graphics g)
            {
                Bitmap image = Image.Image;
                double[] s = _uv.SelectMany(p => new double[] { p.X * image.Width, p.Y * image.Height }).ToArray();
                double det = s[0] * (s[3] - s[5]) - s[1] * (s[2] - s[4]) + (s[2] * s[5] - s[4] * s[3]);
                if (Math.Abs(det) < 1e-9)
                {
                    return false;
                }

                double[] Solve(Func<PointF, float> c)
                {
                    double d0 = c(_screen[0]), d1 = c(_screen[1]), d2 = c(_screen[2]);
                    double a = (d0 * (s[3] - s[5]) - s[1] * (d1 - d2) + (d1 * s[5] - d2 * s[3])) / det;
                    double b = (s[0] * (d1 - d2) - d0 * (s[2] - s[4]) + (s[2] * d2 - s[4] * d1)) / det;
                    double k = (s[0] * (s[3] * d2 - s[5] * d1) - s[1] * (s[2] * d2 - s[4] * d1) + d0 * (s[2] * s[5] - s[4] * s[3])) / det;
                    return new[] { a, b, k };
                }

                double[] x = Solve(p => p.X), y = Solve(p => p.Y);
                GraphicsState state = g.Save();
                try
                {
                    using (var path = new GraphicsPath())
                    {
                        path.AddPolygon(_screen);
                        g.SetClip(path);
                    }

                    g.Transform = new Matrix((float)x[0], (float)y[0], (float)x[1], (float)y[1], (float)x[2], (float)y[2]);
                    lock (image)
                    {
                        g.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                }
                finally
                {
                    g.Restore(state);
                }

                return true;
            }
        }
    }
}
