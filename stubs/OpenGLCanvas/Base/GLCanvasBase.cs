// Stand-in for the renderer's common canvas control (not served; the 2D and 3D canvases of OpenGLCanvas2DLib and
// OpenGLCanvas3DLib derive from it): a WinForms control that paints its registered overlays with GDI+ instead of
// OpenGL.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace OpenGLCanvasBase
{
    public abstract class GLCanvasBase : UserControl
    {
        private readonly List<OverlayBase> _overlays = new List<OverlayBase>();
        private bool _hideLabels;
        private bool _initialized;
        private Color _backgroundColor = Color.DarkGray;
        private Cursor _autoCursor;

        protected GLCanvasBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Raised when a view setting changes (flips, rotations, labels, ...).</summary>
        public event EventHandler PropertyChanged;

        /// <summary>When true, every change of an overlay repaints the canvas; otherwise only RefreshWindow does.</summary>
        public bool AutoRefresh { get; set; } = true;

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                OverlayChanged();
            }
        }

        public bool HideLabels
        {
            get => _hideLabels;
            set => SetProperty(ref _hideLabels, value);
        }

        /// <summary>Kept for the designer; GDI+ always smooths lines.</summary>
        public bool MultisamplingEnabled { get; set; }

        /// <summary>The factor that vectors are drawn with.</summary>
        public float VectorMultiplier { get; set; } = 1f;

        /// <summary>True once RegisterEvents was called: from then on the canvas handles the mouse itself.</summary>
        protected bool EventsRegistered { get; private set; }

        protected IReadOnlyList<OverlayBase> Overlays => _overlays;

        /// <summary>Sets the canvas up for drawing; there is no OpenGL context here, so the flag is not used.</summary>
        public void InitGL(bool useDebugContext)
        {
            if (!_initialized)
            {
                _initialized = true;
                ManagedRenderingContext.Created();
            }
        }

        /// <summary>Lets the canvas handle the mouse (zoom, pan, picking overlays).</summary>
        public void RegisterEvents()
        {
            EventsRegistered = true;
        }

        public void RefreshWindow()
        {
            Invalidate();
        }

        public void ReplaceCursor(Cursor cursor)
        {
            if (_autoCursor == null)
            {
                _autoCursor = Cursor;
            }

            Cursor = cursor;
        }

        public void RestoreAutoCursor()
        {
            if (_autoCursor != null)
            {
                Cursor = _autoCursor;
                _autoCursor = null;
            }
        }

        /// <summary>The part of the window that GetDisplayedImage captures.</summary>
        public Rectangle GetCapturedAoi()
        {
            return new Rectangle(Point.Empty, ClientSize);
        }

        /// <summary>A picture of what the canvas shows; the caller disposes it.</summary>
        public Bitmap GetDisplayedImage(bool includeAlphaChannelToRgb)
        {
            Size size = GetCapturedAoi().Size;
            if (size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }

            var bitmap = new Bitmap(size.Width, size.Height, includeAlphaChannelToRgb ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Render(g, size);
            }

            return bitmap;
        }

        protected void AddOverlay(OverlayBase overlay)
        {
            if (overlay != null && !_overlays.Contains(overlay))
            {
                _overlays.Add(overlay);
                overlay.Canvas = this;
                OverlayChanged();
            }
        }

        internal void RemoveOverlay(OverlayBase overlay)
        {
            if (_overlays.Remove(overlay))
            {
                OverlayChanged();
            }
        }

        /// <summary>Repaints after an overlay changed, when AutoRefresh is on.</summary>
        internal void OverlayChanged()
        {
            if (AutoRefresh && IsHandleCreated)
            {
                Invalidate();
            }
        }

        protected void SetProperty<T>(ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, EventArgs.Empty);
                OverlayChanged();
            }
        }

        /// <summary>Paints the whole view into <paramref name="g"/> for a window of <paramref name="size"/>.</summary>
        protected abstract void Render(Graphics g, Size size);

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics, ClientSize);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _initialized)
            {
                _initialized = false;
                ManagedRenderingContext.Destroying();
            }

            base.Dispose(disposing);
        }
    }
}
