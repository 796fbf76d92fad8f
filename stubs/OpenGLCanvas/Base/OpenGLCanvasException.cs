// Stand-in for OpenGLCanvasBase.OpenGLCanvasException (the renderer's error, not served): an error of the canvas
// with the version of the graphics driver it found.
using System;

namespace OpenGLCanvasBase
{
    public class OpenGLCanvasException : Exception
    {
        public OpenGLCanvasException(string message, string versionInfo, Exception innerException = null)
            : base(message, innerException)
        {
            VersionInfo = versionInfo;
        }

        /// <summary>The renderer and version the canvas found.</summary>
        public string VersionInfo { get; }
    }
}
