// Stand-in for the renderer's common 3D component (OpenGLCanvas3DProps.Components, not served): a thing of a 3D
// components overlay with its name, visibility and centre.
using System;
using System.Collections.Generic;
using System.Linq;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    public abstract class GLComponentBase : IDisposable
    {
        public string Name { get; set; } = string.Empty;

        public bool Visible { get; set; } = true;

        /// <summary>The mean of the component's shown points.</summary>
        public PointF3D Center
        {
            get
            {
                PointF3D[] points = ScenePoints.ToArray();
                return points.Length == 0
                    ? new PointF3D()
                    : new PointF3D(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
            }
        }

        /// <summary>The shown points (for centres and the bounding box).</summary>
        internal abstract IEnumerable<PointF3D> ScenePoints { get; }

        public virtual void Dispose()
        {
        }

        internal static bool IsValid(PointF3D p) => !float.IsNaN(p.X) && !float.IsNaN(p.Y) && !float.IsNaN(p.Z);
    }
}
