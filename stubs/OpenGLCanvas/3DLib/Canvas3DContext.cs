// Part of the OpenGL canvas stand-in (OpenGLCanvas3DLib, not served): what a 3D overlay needs to draw itself: the
// graphics, the projection of scene points to the window (with their depth) and the canvas settings.
using System.Drawing;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    internal sealed class Canvas3DContext
    {
        public Canvas3DContext(Graphics graphics, Size size, OpenGLCanvas3D canvas)
        {
            Graphics = graphics;
            Size = size;
            Canvas = canvas;
        }

        public Graphics Graphics { get; }

        public Size Size { get; }

        public OpenGLCanvas3D Canvas { get; }

        public bool HideLabels => Canvas.HideLabels;

        public float VectorMultiplier => Canvas.VectorMultiplier;

        public Font Font => Canvas.Font;

        /// <summary>The window point of a scene point; <paramref name="depth"/> grows away from the viewer.</summary>
        public PointF Project(PointF3D point, out float depth) => Canvas.Project(point, Size, out depth);

        public PointF Project(PointF3D point) => Canvas.Project(point, Size, out _);
    }
}
