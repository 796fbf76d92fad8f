// Stand-in for OpenGLCanvas2DLib.CanvasMouseEventArgs (the renderer's mouse event, not served): a press on the
// canvas, in window coordinates (X, Y) and in image coordinates (Location).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas2DLib
{
    public class CanvasMouseEventArgs : EventArgs
    {
        public CanvasMouseEventArgs(MouseButtons button, float x, float y, PointF location)
        {
            Button = button;
            X = x;
            Y = y;
            Location = location;
        }

        public MouseButtons Button { get; }

        /// <summary>Window coordinate of the press.</summary>
        public float X { get; }

        /// <summary>Window coordinate of the press.</summary>
        public float Y { get; }

        /// <summary>The pressed point in image coordinates.</summary>
        public PointF Location { get; }
    }
}
