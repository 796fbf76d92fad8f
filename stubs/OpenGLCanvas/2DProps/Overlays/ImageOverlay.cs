// Stand-in for OpenGLCanvas2DProps.Overlays.ImageOverlay (the renderer's image layer, not served): shows the current
// image texture, pixel centres at whole image coordinates from (0, 0), optionally inverted, in pseudo colours or with
// clipped pixels marked, and warped by the scene's perspective transform.
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DLib.ImageSettings;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class ImageOverlay : DisplayedImageOverlayBase
    {
        private CountedRef<ManagedTexture> _imageTexture;

        public ImageOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>The image; the overlay keeps its own reference to what is set.</summary>
        public CountedRef<ManagedTexture> ImageTexture
        {
            get => _imageTexture;
            set => SetTexture(ref _imageTexture, value);
        }

        /// <summary>True while the overlay is shown and has an image.</summary>
        public bool Active => Visible && _imageTexture?.Value?.Image != null;

        internal override RectangleF? SceneBounds
        {
            get
            {
                ManagedTexture texture = _imageTexture?.Value;
                return texture?.Image == null ? (RectangleF?)null : WarpBounds(new RectangleF(-0.5f, -0.5f, texture.Width, texture.Height));
            }
        }

        public override void Dispose()
        {
            ImageTexture = null;
            base.Dispose();
        }

        internal override void Draw(Canvas2DContext context)
        {
            ManagedTexture texture = _imageTexture?.Value;
            Bitmap picture = Displayed(texture);
            if (picture == null)
            {
                return;
            }

            using (var attributes = Draw2D.Opacity(Opacity))
            {
                lock (texture.Image)
                {
                    Draw2D.Image(context, picture, Warp, IsAffine, texture.InterpolationEnabled, attributes);
                }
            }
        }
    }
}
