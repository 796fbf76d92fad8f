// Part of the OpenGL canvas stand-in (OpenGLCanvas2DLib.ImageSettings, not served): the common base of the image
// overlays, with how they show their pictures: inverted, in pseudo colours (grey levels looked up in a colour
// texture), with clipped pixels marked (black ones blue, white ones red). Keeps the last picture it made.
using System.Drawing;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DLib.ImageSettings
{
    public abstract class DisplayedImageOverlayBase : GLSceneOverlayBase
    {
        private CountedRef<ManagedTexture> _pseudoColorsTexture;
        private bool _inverted;
        private bool _clippings;
        private bool _pseudoColors;
        private ManagedTexture _lastSource;
        private Bitmap _lastResult;
        private (bool, bool, ManagedTexture) _lastSettings;

        protected DisplayedImageOverlayBase(OpenGLCanvas2D canvas, bool creatingSuspended)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>The colours that grey levels are shown in while PseudoColors is on.</summary>
        public CountedRef<ManagedTexture> PseudoColorsTexture
        {
            get => _pseudoColorsTexture;
            set => SetTexture(ref _pseudoColorsTexture, value);
        }

        public bool Inverted
        {
            get => _inverted;
            set => SetSetting(ref _inverted, value);
        }

        public bool Clippings
        {
            get => _clippings;
            set => SetSetting(ref _clippings, value);
        }

        public bool PseudoColors
        {
            get => _pseudoColors;
            set => SetSetting(ref _pseudoColors, value);
        }

        public override void Dispose()
        {
            PseudoColorsTexture = null;
            _lastResult?.Dispose();
            _lastResult = null;
            base.Dispose();
        }

        /// <summary>The picture to draw for <paramref name="source"/>: its own bitmap when nothing is to change.</summary>
        internal Bitmap Displayed(ManagedTexture source)
        {
            if (source?.Image == null)
            {
                return null;
            }

            ManagedTexture palette = _pseudoColors ? _pseudoColorsTexture?.Value : null;
            if (!_inverted && !_clippings && palette == null)
            {
                return source.Image;
            }

            var settings = (_inverted, _clippings, palette);
            if (ReferenceEquals(source, _lastSource) && settings.Equals(_lastSettings) && _lastResult != null)
            {
                return _lastResult;
            }

            var lookUp = new Color[256];
            for (int v = 0; v < 256; v++)
            {
                lookUp[v] = palette != null ? palette.Sample(v / 255f) : Color.FromArgb(v, v, v);
            }

            byte[] pixels;
            lock (source.Image)
            {
                pixels = ManagedTexture.ToBgra(source.Image);
            }

            for (int i = 0; i < pixels.Length; i += 4)
            {
                int b = pixels[i], g = pixels[i + 1], r = pixels[i + 2];
                int grey = (r + g + b) / 3;
                if (palette != null)
                {
                    Color c = lookUp[grey];
                    b = c.B;
                    g = c.G;
                    r = c.R;
                }

                if (_inverted)
                {
                    b = 255 - b;
                    g = 255 - g;
                    r = 255 - r;
                }

                if (_clippings && (grey == 255 || grey == 0))
                {
                    b = grey == 0 ? 255 : 0;
                    g = 0;
                    r = grey == 255 ? 255 : 0;
                }

                pixels[i] = (byte)b;
                pixels[i + 1] = (byte)g;
                pixels[i + 2] = (byte)r;
            }

            _lastResult?.Dispose();
            _lastResult = ManagedTexture.FromBgra(pixels, source.Width, source.Height);
            _lastSource = source;
            _lastSettings = settings;
            return _lastResult;
        }

        private void SetSetting(ref bool field, bool value)
        {
            if (field != value)
            {
                field = value;
                OnPropertyChanged();
            }
        }
    }
}
