// Part of the OpenGL canvas stand-in (OpenGLCanvas2DLib, not served): a mouse press or drag as the canvas hands it
// to its overlays, in image coordinates.
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas2DLib
{
    internal sealed class CanvasInput
    {
        public CanvasInput(MouseButtons button, Point screen, PointF location, PointF pressLocation, float pixelSize)
        {
            Button = button;
            Screen = screen;
            Location = location;
            PressLocation = pressLocation;
            PixelSize = pixelSize;
        }

        public MouseButtons Button { get; }

        /// <summary>Where the mouse is, in window coordinates.</summary>
        public Point Screen { get; }

        public CanvasMouseEventArgs ToCanvasMouseEventArgs() => new CanvasMouseEventArgs(Button, Screen.X, Screen.Y, Location);

        /// <summary>Where the mouse is, in image coordinates.</summary>
        public PointF Location { get; }

        /// <summary>Where the button went down, in image coordinates.</summary>
        public PointF PressLocation { get; }

        /// <summary>Image units per window pixel (for hit tolerances).</summary>
        public float PixelSize { get; }

        /// <summary>The tolerance of a hit on a thing drawn <paramref name="size"/> window pixels wide.</summary>
        public float Tolerance(float size) => (size / 2 + 3) * PixelSize;
    }
}
