// Stand-in for OpenGLCanvas3DProps.Components.InnerPolygon, OuterPolygon and InnerPolygonAppearanceType (the
// renderer's 3D meshes, not served): triangle meshes of nodes. An inner polygon (a grid area or model) is coloured by
// its node values, by its images or plainly, and can be moved, turned and mirrored as a whole; an outer polygon (a
// surface) is shown in its image or in one colour.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    public enum InnerPolygonAppearanceType
    {
        SurfaceSolid,
        SurfaceTexture,
        WireframeSolid,
        WireframeTexture,
        DisplayValue,
        DisplayImagePlusValues,
        TextureOnly,
        Wireframe,
        WireframeOnly,
        Color,
        ColorOnly,
        Gray,
        GrayOnly
    }

    /// <summary>The image textures of an inner polygon by index; an index without one gives null.</summary>
    public sealed class TextureSlots
    {
        private readonly List<CountedRef<ManagedTexture>> _slots = new List<CountedRef<ManagedTexture>>();

        internal TextureSlots()
        {
        }

        public CountedRef<ManagedTexture> this[int index] => index >= 0 && index < _slots.Count ? _slots[index] : null;

        internal void Set(int index, CountedRef<ManagedTexture> texture)
        {
            while (_slots.Count <= index)
            {
                _slots.Add(null);
            }

            CountedRef<ManagedTexture> slot = _slots[index];
            CountedRef<ManagedTexture>.Assign(ref slot, texture);
            _slots[index] = slot;
        }

        internal void Clear()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                Set(i, null);
            }
        }
    }

    public abstract class MeshBase : GLComponentBase
    {
        private PointF3D[] _primaryVectors = new PointF3D[0];

        public ComponentList<NodeComponent> Nodes { get; } = new ComponentList<NodeComponent>(() => new NodeComponent());

        public bool VectorsBidirectional { get; set; }

        internal PointF3D[] PrimaryVectors => _primaryVectors;

        internal override IEnumerable<PointF3D> ScenePoints => Visible ? Nodes.SelectMany(n => n.ScenePoints) : Enumerable.Empty<PointF3D>();

        /// <summary>One vector per node.</summary>
        public void SetPrimaryVectors(PointF3D[] vectors)
        {
            _primaryVectors = vectors ?? new PointF3D[0];
        }

        /// <summary>The triangles of <paramref name="indices"/> whose three nodes exist and are shown.</summary>
        internal IEnumerable<uint[]> Triangles(uint[] indices)
        {
            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                uint[] t = { indices[i], indices[i + 1], indices[i + 2] };
                if (t.All(n => n < Nodes.Count && Nodes[(int)n].Visible && IsValid(Nodes[(int)n].Position)))
                {
                    yield return t;
                }
            }
        }
    }

    public class InnerPolygon : MeshBase
    {
        private uint[][] _indexGroups = new uint[0][];
        private PointF3D[] _origins;
        private PointF3D _translation;
        private PointF3D _rotationDegrees;
        private bool _flipX, _flipY, _flipZ;

        public InnerPolygonAppearanceType Appearance { get; set; }

        /// <summary>The value at the low end of the colour scale.</summary>
        public float MinValue { get; set; }

        /// <summary>The value at the high end of the colour scale.</summary>
        public float MaxValue { get; set; }

        /// <summary>Draw the triangles far to near (otherwise in their order).</summary>
        public bool TriangleZOrderingEnabled { get; set; } = true;

        /// <summary>The image of each index group.</summary>
        public TextureSlots ImageTextures { get; } = new TextureSlots();

        internal uint[][] IndexGroups => _indexGroups;

        /// <summary>Triangles (three node indices each) in groups; group i is shown in image texture i.</summary>
        public void SetIndexGroups(uint[][] indexGroups)
        {
            _indexGroups = indexGroups ?? new uint[0][];
        }

        public void SetImageTexture(CountedRef<ManagedTexture> texture, int index)
        {
            ImageTextures.Set(index, texture);
        }

        /// <summary>Drops the triangles that use a hidden node.</summary>
        public void FilterOutInvalidTriangles()
        {
            _indexGroups = _indexGroups.Select(g => Triangles(g).SelectMany(t => t).ToArray()).ToArray();
        }

        /// <summary>The node positions now are those that translation, rotation and flip apply to from now on.</summary>
        public void SetAsOriginForTransformations()
        {
            _origins = Nodes.Select(n => n.Position).ToArray();
            _translation = new PointF3D();
            _rotationDegrees = new PointF3D();
            _flipX = _flipY = _flipZ = false;
        }

        public void SetTranslation(float x, float y, float z)
        {
            _translation = new PointF3D(x, y, z);
            Transform();
        }

        /// <summary>Turns about the X, then the Y, then the Z axis (degrees), about the centre of the origin positions.</summary>
        public void SetRotation(float x, float y, float z)
        {
            _rotationDegrees = new PointF3D(x, y, z);
            Transform();
        }

        /// <summary>Mirrors the named axes about the centre of the origin positions.</summary>
        public void SetFlip(bool x, bool y, bool z)
        {
            _flipX = x;
            _flipY = y;
            _flipZ = z;
            Transform();
        }

        public override void Dispose()
        {
            ImageTextures.Clear();
        }

        /// <summary>Node position = rotation(flip(origin - centre)) + centre + translation.</summary>
        private void Transform()
        {
            if (_origins == null)
            {
                SetAsOriginForTransformations();
            }

            PointF3D[] valid = _origins.Where(IsValid).ToArray();
            var centre = valid.Length == 0 ? new PointF3D() : new PointF3D(valid.Average(p => p.X), valid.Average(p => p.Y), valid.Average(p => p.Z));
            for (int i = 0; i < Nodes.Count && i < _origins.Length; i++)
            {
                PointF3D d = _origins[i] - centre;
                d = new PointF3D(_flipX ? -d.X : d.X, _flipY ? -d.Y : d.Y, _flipZ ? -d.Z : d.Z);
                d = Rotate(d, _rotationDegrees);
                Nodes[i].Position = d + centre + _translation;
            }
        }

        private static PointF3D Rotate(PointF3D p, PointF3D degrees)
        {
            double a = degrees.X * Math.PI / 180, b = degrees.Y * Math.PI / 180, c = degrees.Z * Math.PI / 180;
            double x = p.X, y = p.Y * Math.Cos(a) - p.Z * Math.Sin(a), z = p.Y * Math.Sin(a) + p.Z * Math.Cos(a);
            double x2 = x * Math.Cos(b) + z * Math.Sin(b), z2 = -x * Math.Sin(b) + z * Math.Cos(b);
            double x3 = x2 * Math.Cos(c) - y * Math.Sin(c), y3 = x2 * Math.Sin(c) + y * Math.Cos(c);
            return new PointF3D((float)x3, (float)y3, (float)z2);
        }
    }

    public class OuterPolygon : MeshBase
    {
        private uint[] _indices = new uint[0];
        private PointF3D[] _secondaryVectors = new PointF3D[0];
        private CountedRef<ManagedTexture> _imageTexture;

        /// <summary>The image the surface is shown in (through the nodes' texture coordinates).</summary>
        public CountedRef<ManagedTexture> ImageTexture
        {
            get => _imageTexture;
            set => CountedRef<ManagedTexture>.Assign(ref _imageTexture, value);
        }

        /// <summary>A colour that replaces the image; Color.Empty for none.</summary>
        public Color OverrideColor { get; set; } = Color.Empty;

        /// <summary>Whether the edges of the triangles are drawn.</summary>
        public bool DisplayOutline { get; set; } = true;

        internal uint[] Indices => _indices;

        internal PointF3D[] SecondaryVectors => _secondaryVectors;

        /// <summary>
        /// A quad in the XY plane at <paramref name="zOffset"/> from <paramref name="origin"/> of <paramref name="size"/>,
        /// showing a whole image (upside down when <paramref name="flip"/>).
        /// </summary>
        public static OuterPolygon CreateTexturedQuad(PointF origin, SizeF size, bool flip = false, float zOffset = 0)
        {
            var quad = new OuterPolygon();
            PointF[] corners = { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1), new PointF(0, 1) };
            foreach (PointF c in corners)
            {
                quad.Nodes.Add(new NodeComponent(new PointF3D(origin.X + c.X * size.Width, origin.Y + c.Y * size.Height, zOffset), new PointF(c.X, flip ? 1 - c.Y : c.Y), 0));
            }

            quad.SetIndices(new uint[] { 0, 1, 2, 0, 2, 3 });
            return quad;
        }

        /// <summary>Triangles, three node indices each.</summary>
        public void SetIndices(uint[] indices)
        {
            _indices = indices ?? new uint[0];
        }

        public void SetSecondaryVectors(PointF3D[] vectors)
        {
            _secondaryVectors = vectors ?? new PointF3D[0];
        }

        public override void Dispose()
        {
            ImageTexture = null;
        }
    }
}
