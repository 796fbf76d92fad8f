// Stand-in for the renderer's common overlay (not served; the 2D and 3D overlays and HUDs derive from it): a layer
// of the canvas with its visibility and transparency.
using System;
using System.Drawing;

namespace OpenGLCanvasBase
{
    public abstract class OverlayBase : IDisposable
    {
        private bool _visible = true;
        private float _transparency;

        protected OverlayBase(GLCanvasBase canvas, bool creatingSuspended)
        {
            Canvas = canvas;
        }

        /// <summary>Raised when a display setting of the overlay changes.</summary>
        public event EventHandler PropertyChanged;

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    Changed();
                }
            }
        }

        /// <summary>0 is opaque, 1 invisible.</summary>
        public float Transparency
        {
            get => _transparency;
            set
            {
                _transparency = Math.Max(0f, Math.Min(1f, value));
                Changed();
            }
        }

        internal GLCanvasBase Canvas { get; set; }

        /// <summary>The alpha (0..255) that the overlay's own colours are multiplied with.</summary>
        internal int Opacity => (int)Math.Round(255 * (1 - _transparency));

        internal Color Fade(Color color) => Color.FromArgb(color.A * Opacity / 255, color);

        public virtual void Dispose()
        {
            Canvas?.RemoveOverlay(this);
        }

        /// <summary>Asks the canvas to repaint (when it refreshes by itself).</summary>
        protected internal void Changed()
        {
            Canvas?.OverlayChanged();
        }

        /// <summary>Keeps a reference of its own to <paramref name="value"/> in <paramref name="field"/> and repaints.</summary>
        protected void SetTexture(ref CountedRef<ManagedTexture> field, CountedRef<ManagedTexture> value)
        {
            CountedRef<ManagedTexture>.Assign(ref field, value);
            Changed();
        }

        /// <summary>Raises PropertyChanged and repaints.</summary>
        protected void OnPropertyChanged()
        {
            PropertyChanged?.Invoke(this, EventArgs.Empty);
            Changed();
        }
    }
}
