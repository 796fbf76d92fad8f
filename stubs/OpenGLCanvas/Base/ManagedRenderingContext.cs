// Stand-in for OpenGLCanvasBase.ManagedRenderingContext (the renderer's context bookkeeping, not served): counts
// the canvases that are set up and tells when the last one goes away.
using System;

namespace OpenGLCanvasBase
{
    public static class ManagedRenderingContext
    {
        private static readonly object Lock = new object();
        private static int _activeCount;

        /// <summary>Raised before the last active canvas is destroyed; textures cannot be used after it.</summary>
        public static event EventHandler DestroyingLastActiveRC;

        internal static void Created()
        {
            lock (Lock)
            {
                _activeCount++;
            }
        }

        internal static void Destroying()
        {
            bool last;
            lock (Lock)
            {
                _activeCount--;
                last = _activeCount == 0;
            }

            if (last)
            {
                DestroyingLastActiveRC?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
