// Stand-in for OpenGLCanvas3DProps.Components.LineComponent (the renderer's 3D line, not served) and its polyline
// and sphere components: a line between two nodes, a polyline with dividing nodes and segment labels, and a sphere.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    public class LineComponent : GLComponentBase
    {
        public NodeComponent StartNode { get; } = new NodeComponent();

        public NodeComponent EndNode { get; } = new NodeComponent();

        public Color LineColor { get; set; } = Color.Yellow;

        /// <summary>When true, only the line is drawn, without its nodes and labels.</summary>
        public bool PlainLineOnly { get; set; }

        internal override IEnumerable<PointF3D> ScenePoints => Visible ? StartNode.ScenePoints.Concat(EndNode.ScenePoints) : Enumerable.Empty<PointF3D>();
    }

    public class PolylineComponent : GLComponentBase
    {
        public NodeComponent StartNode { get; } = new NodeComponent();

        public NodeComponent EndNode { get; } = new NodeComponent();

        public ComponentList<NodeComponent> DividerNodes { get; } = new ComponentList<NodeComponent>(() => new NodeComponent());

        /// <summary>Labels of the segments between start, dividers and end; null draws none.</summary>
        public string[] DivisionLabels { get; set; }

        /// <summary>Start, dividers and end in order.</summary>
        internal IEnumerable<NodeComponent> Points => new[] { StartNode }.Concat(DividerNodes).Concat(new[] { EndNode });

        internal override IEnumerable<PointF3D> ScenePoints => Visible ? Points.SelectMany(n => n.ScenePoints) : Enumerable.Empty<PointF3D>();
    }

    public class SphereComponent : GLComponentBase
    {
        public float Radius { get; set; }

        internal PointF3D Position { get; private set; }

        public void SetCenter(PointF3D center)
        {
            Position = center;
        }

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
