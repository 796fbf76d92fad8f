// Stand-in for OpenGLCanvas2DProps.Overlays.ColorMapOverlay (the renderer's value-map layer, not served): shows a
// value-map texture (one value per image pixel) coloured through a colour scale over a range.
using System;
using System.Drawing;
using OpenGLCanvas2DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class ColorMapOverlay : GLSceneOverlayBase
    {
        private CountedRef<ManagedTexture> _floatArrayTexture;
        private CountedRef<ManagedTexture> _colorScaleTexture;
        private float _min;
        private float _max = 1;
        private Bitmap _picture;
        private (ManagedTexture, ManagedTexture, float, float) _pictureOf;

        public ColorMapOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public CountedRef<ManagedTexture> FloatArrayTexture
        {
            get => _floatArrayTexture;
            set => SetTexture(ref _floatArrayTexture, value);
        }

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get => _colorScaleTexture;
            set => SetTexture(ref _colorScaleTexture, value);
        }

        /// <summary>The values shown at the ends of the colour scale.</summary>
        public void SetRange(float min, float max)
        {
            _min = min;
            _max = max;
            Changed();
        }

        public override void Dispose()
        {
            FloatArrayTexture = null;
            ColorScaleTexture = null;
            _picture?.Dispose();
            base.Dispose();
        }

        internal override void Draw(Canvas2DContext context)
        {
            ManagedTexture map = _floatArrayTexture?.Value;
            if (map?.Values == null)
            {
                return;
            }

            var key = (map, _colorScaleTexture?.Value, _min, _max);
            if (_picture == null || !key.Equals(_pictureOf))
            {
                _picture?.Dispose();
                _picture = Colorize(map.Values, _colorScaleTexture?.Value);
                _pictureOf = key;
            }

            using (var attributes = Draw2D.Opacity(Opacity))
            {
                Draw2D.Image(context, _picture, Warp, IsAffine, false, attributes);
            }
        }

        private Bitmap Colorize(float[,] values, ManagedTexture scale)
        {
            int height = values.GetLength(0), width = values.GetLength(1);
            var palette = new Color[256];
            for (int i = 0; i < palette.Length; i++)
            {
                palette[i] = scale?.Sample(i / 255f) ?? Color.FromArgb(i, 0, 255 - i);
            }

            var pixels = new byte[width * height * 4];
            float range = _max - _min;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    float v = values[y, x];
                    if (float.IsNaN(v))
                    {
                        continue;
                    }

                    float t = range == 0 ? 0.5f : (v - _min) / range;
                    Color c = palette[(int)(255 * Math.Max(0, Math.Min(1, t)))];
                    int i = (y * width + x) * 4;
                    pixels[i] = c.B;
                    pixels[i + 1] = c.G;
                    pixels[i + 2] = c.R;
                    pixels[i + 3] = 255;
                }
            }

            return ManagedTexture.FromBgra(pixels, width, height);
        }
    }
}
