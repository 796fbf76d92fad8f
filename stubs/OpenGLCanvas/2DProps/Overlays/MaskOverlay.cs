// Stand-in for OpenGLCanvas2DProps.Overlays.MaskOverlay (the renderer's mask layer, not served): shows the set pixels
// of a mask texture in one colour over the image, warped like the image.
using System.Drawing;
using System.Drawing.Imaging;
using OpenGLCanvas2DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class MaskOverlay : GLSceneOverlayBase
    {
        private CountedRef<ManagedTexture> _maskTexture;
        private Color _color = Color.FromArgb(120, Color.Lime);

        public MaskOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public CountedRef<ManagedTexture> MaskTexture
        {
            get => _maskTexture;
            set => SetTexture(ref _maskTexture, value);
        }

        /// <summary>The colour (with its alpha) of the set pixels.</summary>
        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                Changed();
            }
        }

        public override void Dispose()
        {
            MaskTexture = null;
            base.Dispose();
        }

        internal override void Draw(Canvas2DContext context)
        {
            ManagedTexture mask = _maskTexture?.Value;
            if (mask?.Image == null)
            {
                return;
            }

            // The mask is white where set: the colour matrix scales it to the colour and its alpha.
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix
                {
                    Matrix00 = _color.R / 255f,
                    Matrix11 = _color.G / 255f,
                    Matrix22 = _color.B / 255f,
                    Matrix33 = _color.A / 255f * Opacity / 255f
                });
                lock (mask.Image)
                {
                    Draw2D.Image(context, mask.Image, Warp, IsAffine, false, attributes);
                }
            }
        }
    }
}
