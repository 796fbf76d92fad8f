// Part of the OpenGL canvas stand-in (OpenGLCanvas2DLib, not served): what an overlay needs to draw itself, the
// graphics, the view between image and window coordinates and the canvas settings.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace OpenGLCanvas2DLib
{
    internal sealed class Canvas2DContext
    {
        private readonly PointF[] _one = new PointF[1];

        public Canvas2DContext(Graphics graphics, Matrix view, float pixelSize, Size size, OpenGLCanvas2D canvas)
        {
            Graphics = graphics;
            View = view;
            PixelSize = pixelSize;
            Size = size;
            Canvas = canvas;
        }

        public Graphics Graphics { get; }

        /// <summary>Image to window coordinates.</summary>
        public Matrix View { get; }

        /// <summary>Image units per window pixel.</summary>
        public float PixelSize { get; }

        /// <summary>The window size.</summary>
        public Size Size { get; }

        public OpenGLCanvas2D Canvas { get; }

        public bool HideLabels => Canvas.HideLabels;

        public float VectorMultiplier => Canvas.VectorMultiplier;

        public Font Font => Canvas.Font;

        public PointF ToScreen(PointF imagePoint)
        {
            _one[0] = imagePoint;
            View.TransformPoints(_one);
            return _one[0];
        }
    }
}
