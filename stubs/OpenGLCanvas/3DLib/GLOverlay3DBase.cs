// Stand-in for the renderer's common 3D overlay (OpenGLCanvas3DLib, not served): a layer of the 3D canvas that
// draws itself with GDI+ and tells which points it covers, for the canvas's bounding box.
using System.Collections.Generic;
using System.Linq;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    public abstract class GLOverlay3DBase : OverlayBase
    {
        protected GLOverlay3DBase(OpenGLCanvas3D canvas, bool creatingSuspended)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>HUDs are drawn in window coordinates on top of everything.</summary>
        internal virtual bool IsHud => false;

        /// <summary>The scene points the overlay shows (for the bounding box).</summary>
        internal virtual IEnumerable<PointF3D> ScenePoints => Enumerable.Empty<PointF3D>();

        internal abstract void Draw(Canvas3DContext context);

        /// <summary>A press on the overlay (window coordinates); true when taken.</summary>
        internal virtual bool MouseDown(System.Windows.Forms.MouseEventArgs e) => false;
    }
}
