// Stand-in for OpenGLCanvas3DProps.Components.NodeComponent (the renderer's 3D point, not served): a point with its
// size, value, texture coordinate and vector.
using System.Collections.Generic;
using System.Drawing;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    public class NodeComponent : GLComponentBase
    {
        public NodeComponent()
        {
        }

        public NodeComponent(PointF3D position)
        {
            Position = position;
        }

        public NodeComponent(PointF3D position, PointF uvs, float value)
        {
            Position = position;
            UVs = uvs;
            Value = value;
        }

        /// <summary>Diameter in window pixels.</summary>
        public static float DefaultSize { get; } = 8f;

        public PointF3D Position { get; set; }

        public float Size { get; set; } = DefaultSize;

        /// <summary>float.MinValue means no value.</summary>
        public float Value { get; set; } = float.MinValue;

        /// <summary>Texture coordinate (0..1) in the image of the polygon the node belongs to.</summary>
        public PointF UVs { get; set; }

        /// <summary>A vector drawn from the node (times the canvas's vector multiplier).</summary>
        public PointF3D Vector { get; set; }

        public bool IsSelected { get; set; }

        internal override IEnumerable<PointF3D> ScenePoints
        {
            get
            {
                if (Visible && IsValid(Position))
                {
                    yield return Position;
                }
            }
        }
    }
}
