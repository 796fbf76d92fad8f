// Stand-in for OpenGLCanvas2DLib.OpenGLCanvas2D (the renderer's 2D OpenGL control, not served): a WinForms control
// that shows its registered overlays (the current image first) with GDI+. The view maps image to window
// coordinates by zoom, pan, flips and quarter turns; the mouse wheel zooms about the cursor, dragging an empty spot
// (left or middle button) pans, and presses on components go to the overlays that own them.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DLib
{
    public class OpenGLCanvas2D : GLCanvasBase
    {
        private bool _flipHorizontally;
        private bool _flipVertically;
        private bool _rotateLeft;
        private bool _rotateRight;
        private bool _hideComponentOverlays;
        private bool _clipBackground;
        private float _borderRelativeSize = 0.01f;

        private float _zoom = 1f;
        private PointF _pan = PointF.Empty;
        private bool _fitted;

        private GLOverlayBase _capturingOverlay;
        private MouseButtons _captureButton;
        private PointF _pressLocation;
        private Point? _panFrom;

        public OpenGLCanvas2D()
        {
            BackColor = Color.Silver;
        }

        /// <summary>Raised for a press that hits no component of an overlay.</summary>
        public event EventHandler<CanvasMouseEventArgs> CanvasMouseDown;

        public bool FlipHorizontally
        {
            get => _flipHorizontally;
            set => SetProperty(ref _flipHorizontally, value);
        }

        public bool FlipVertically
        {
            get => _flipVertically;
            set => SetProperty(ref _flipVertically, value);
        }

        /// <summary>Turns the view a quarter turn counter-clockwise (with RotateRight too: a half turn).</summary>
        public bool RotateLeft
        {
            get => _rotateLeft;
            set => SetProperty(ref _rotateLeft, value);
        }

        /// <summary>Turns the view a quarter turn clockwise (with RotateLeft too: a half turn).</summary>
        public bool RotateRight
        {
            get => _rotateRight;
            set => SetProperty(ref _rotateRight, value);
        }

        /// <summary>Hides the overlays of probes and other components, leaving images and HUDs.</summary>
        public bool HideComponentOverlays
        {
            get => _hideComponentOverlays;
            set => SetProperty(ref _hideComponentOverlays, value);
        }

        /// <summary>When true, the window outside the image is painted in BackColor instead of BackgroundColor.</summary>
        public bool ClipBackground
        {
            get => _clipBackground;
            set
            {
                _clipBackground = value;
                OverlayChanged();
            }
        }

        /// <summary>The free border that FitToWindow leaves, as a part of the window size.</summary>
        public float BorderRelativeSize
        {
            get => _borderRelativeSize;
            set => _borderRelativeSize = Math.Max(0f, Math.Min(0.45f, value));
        }

        /// <summary>When true, the canvas handles no mouse presses itself (overlays get none; panning is off).</summary>
        public bool EventHandlingDisabled { get; set; }

        /// <summary>Kept for the callers; textures carry their own smoothing.</summary>
        public bool SubpixelModeEnabled { get; set; }

        /// <summary>The direction that correlation templates around markers are drawn along.</summary>
        public PointF TemplateOrientation { get; set; } = new PointF(1, 0);

        /// <summary>The image area of the scene overlays (images, masks), in image coordinates.</summary>
        public RectangleF BoundingRectangle
        {
            get
            {
                RectangleF[] bounds = Overlays.OfType<GLOverlayBase>().Where(o => o.Visible)
                    .Select(o => o.SceneBounds).Where(b => b.HasValue && !b.Value.IsEmpty).Select(b => b.Value).ToArray();
                return bounds.Length == 0 ? RectangleF.Empty : bounds.Aggregate(RectangleF.Union);
            }
        }

        public void RegisterOverlay(GLOverlayBase overlay)
        {
            AddOverlay(overlay);
        }

        public PointF ConvertScreenToImagePoint(int x, int y)
        {
            using (Matrix view = CreateView())
            {
                view.Invert();
                var points = new[] { new PointF(x, y) };
                view.TransformPoints(points);
                return points[0];
            }
        }

        public Point ConvertImageToScreenPoint(int x, int y)
        {
            using (Matrix view = CreateView())
            {
                var points = new[] { new PointF(x, y) };
                view.TransformPoints(points);
                return Point.Round(points[0]);
            }
        }

        /// <summary>Zooms and centres the view so the whole image fits in the window.</summary>
        public void FitToWindow()
        {
            RectangleF bounds = BoundingRectangle;
            Size size = ClientSize;
            if (bounds.Width <= 0 || bounds.Height <= 0 || size.Width <= 0 || size.Height <= 0)
            {
                _zoom = 1f;
                _pan = new PointF(bounds.Width / 2 + bounds.X, bounds.Height / 2 + bounds.Y);
                _fitted = false;
                OverlayChanged();
                return;
            }

            bool quarterTurn = _rotateLeft != _rotateRight;
            float width = quarterTurn ? bounds.Height : bounds.Width;
            float height = quarterTurn ? bounds.Width : bounds.Height;
            float border = _borderRelativeSize * Math.Min(size.Width, size.Height);
            _zoom = Math.Max(1e-6f, Math.Min((size.Width - 2 * border) / width, (size.Height - 2 * border) / height));
            _pan = new PointF(size.Width / 2f, size.Height / 2f);
            _fitted = true;
            OverlayChanged();
        }

        /// <summary>Shows the image one image pixel to one window pixel, centred in the window.</summary>
        public void SetZoomOneToOne()
        {
            Size size = ClientSize;
            _zoom = 1f;
            _pan = new PointF(size.Width / 2f, size.Height / 2f);
            _fitted = false;
            OverlayChanged();
        }

        /// <summary>
        /// Image to window: the image turns and flips about the centre of its bounds, is scaled by the zoom and its
        /// centre is put at the pan point.
        /// </summary>
        internal Matrix CreateView()
        {
            RectangleF bounds = BoundingRectangle;
            var center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            var view = new Matrix();
            view.Translate(_pan.X, _pan.Y);
            view.Scale(_zoom, _zoom);
            int angle = _rotateLeft && _rotateRight ? 180 : _rotateRight ? 90 : _rotateLeft ? -90 : 0;
            if (angle != 0)
            {
                view.Rotate(angle);
            }

            view.Scale(_flipHorizontally ? -1 : 1, _flipVertically ? -1 : 1);
            view.Translate(-center.X, -center.Y);
            return view;
        }

        protected override void Render(Graphics g, Size size)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackgroundColor.IsEmpty ? BackColor : BackgroundColor);
            using (Matrix view = CreateView())
            {
                var context = new Canvas2DContext(g, view, 1f / _zoom, size, this);
                RectangleF bounds = BoundingRectangle;
                if (_clipBackground && !bounds.IsEmpty)
                {
                    using (var region = new Region(new Rectangle(Point.Empty, size)))
                    using (var image = new GraphicsPath())
                    using (var brush = new SolidBrush(BackColor))
                    {
                        image.AddPolygon(new[]
                        {
                            context.ToScreen(new PointF(bounds.Left, bounds.Top)), context.ToScreen(new PointF(bounds.Right, bounds.Top)),
                            context.ToScreen(new PointF(bounds.Right, bounds.Bottom)), context.ToScreen(new PointF(bounds.Left, bounds.Bottom))
                        });
                        region.Exclude(image);
                        g.FillRegion(brush, region);
                    }
                }

                GLOverlayBase[] overlays = Overlays.OfType<GLOverlayBase>()
                    .Where(o => o.Visible && !(HideComponentOverlays && o.IsComponentOverlay)).ToArray();
                foreach (GLOverlayBase overlay in overlays.Where(o => !o.IsHud).Concat(overlays.Where(o => o.IsHud)))
                {
                    GraphicsState state = g.Save();
                    try
                    {
                        overlay.Draw(context);
                    }
                    finally
                    {
                        g.Restore(state);
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_fitted)
            {
                FitToWindow();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (EventsRegistered && !EventHandlingDisabled)
            {
                Focus();
                PointF location = ConvertScreenToImagePoint(e.X, e.Y);
                _pressLocation = location;
                var input = new CanvasInput(e.Button, e.Location, location, location, 1f / _zoom);
                _capturingOverlay = Overlays.OfType<GLOverlayBase>().Reverse()
                    .Where(o => o.Visible && !(HideComponentOverlays && o.IsComponentOverlay) && (o.SelectionEnabled || o.MovementEnabled))
                    .OrderBy(o => o.IsHud ? 0 : 1)
                    .FirstOrDefault(o => o.MouseDown(input));
                _captureButton = e.Button;
                if (_capturingOverlay == null)
                {
                    if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
                    {
                        _panFrom = e.Location;
                    }

                    CanvasMouseDown?.Invoke(this, new CanvasMouseEventArgs(e.Button, e.X, e.Y, location));
                }
                else
                {
                    RefreshWindow();
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_capturingOverlay != null && _capturingOverlay.MovementEnabled && _captureButton == MouseButtons.Left)
            {
                _capturingOverlay.MouseDrag(new CanvasInput(_captureButton, e.Location, ConvertScreenToImagePoint(e.X, e.Y), _pressLocation, 1f / _zoom));
                RefreshWindow();
            }
            else if (_panFrom.HasValue)
            {
                _pan = new PointF(_pan.X + e.X - _panFrom.Value.X, _pan.Y + e.Y - _panFrom.Value.Y);
                _panFrom = e.Location;
                _fitted = false;
                RefreshWindow();
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_capturingOverlay != null)
            {
                GLOverlayBase overlay = _capturingOverlay;
                _capturingOverlay = null;
                overlay.MouseUp(new CanvasInput(e.Button, e.Location, ConvertScreenToImagePoint(e.X, e.Y), _pressLocation, 1f / _zoom));
                RefreshWindow();
            }

            _panFrom = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (EventsRegistered && !EventHandlingDisabled && e.Delta != 0)
            {
                // The image point under the cursor stays under it.
                PointF anchor = ConvertScreenToImagePoint(e.X, e.Y);
                _zoom = Math.Max(1e-6f, Math.Min(1e4f, _zoom * (float)Math.Pow(1.2, e.Delta / 120.0)));
                _pan = PointF.Empty;
                PointF moved = ConvertImageToScreenPointF(anchor);
                _pan = new PointF(e.X - moved.X, e.Y - moved.Y);
                _fitted = false;
                RefreshWindow();
            }

            base.OnMouseWheel(e);
        }

        private PointF ConvertImageToScreenPointF(PointF p)
        {
            using (Matrix view = CreateView())
            {
                var points = new[] { p };
                view.TransformPoints(points);
                return points[0];
            }
        }
    }
}
