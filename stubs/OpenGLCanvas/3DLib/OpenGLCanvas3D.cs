// Stand-in for OpenGLCanvas3DLib.OpenGLCanvas3D (the renderer's 3D OpenGL control, not served): a WinForms control
// that shows its 3D overlays with GDI+, projected orthographically or in a simple perspective. The view turns about
// a pivot (left drag; a pan instead while rotation is locked), pans (right or middle drag) and zooms (wheel); it
// fits the bounding box of the scene when reset to a plane.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    public class OpenGLCanvas3D : GLCanvasBase
    {
        private bool _ortho = true;
        private bool _invertColors;
        private float _zoom = 1f;
        private float _yaw;
        private float _pitch;
        private PointF _pan;
        private PointF3D _pivot;
        private bool _pivotLocked;
        private bool _onDemandBoundingBox = true;
        private bool _boundingBoxExpansion;
        private RectangleF3D _boundingBox;
        private Point? _dragFrom;
        private MouseButtons _dragButton;

        /// <summary>Raised when the zoom changes.</summary>
        public event EventHandler ZoomChanged;

        /// <summary>Orthographic (true) or perspective (false) projection.</summary>
        public bool Ortho
        {
            get => _ortho;
            set => SetProperty(ref _ortho, value);
        }

        public bool InvertColors
        {
            get => _invertColors;
            set => SetProperty(ref _invertColors, value);
        }

        /// <summary>When true, a left drag pans instead of turning the view.</summary>
        public bool LockRotation { get; set; }

        /// <summary>Kept for the callers; the view always turns about two axes.</summary>
        public bool TwoLevelRotation { get; set; }

        /// <summary>Window pixels per scene unit.</summary>
        public float Zoom => _zoom;

        /// <summary>The box the view is fitted to.</summary>
        public RectangleF3D BoundingBox
        {
            get
            {
                if (_onDemandBoundingBox)
                {
                    ComputeBoundingBox();
                }

                return _boundingBox;
            }
            set
            {
                _boundingBox = value;
                OverlayChanged();
            }
        }

        public void RegisterOverlay(GLOverlay3DBase overlay)
        {
            AddOverlay(overlay);
        }

        /// <summary>The bounding box is computed from the overlays whenever it is asked for; computes it now.</summary>
        public void EnableOnDemandBBComputationAndRecomputeBoundingBox()
        {
            _onDemandBoundingBox = true;
            ComputeBoundingBox();
        }

        /// <summary>The bounding box keeps what it was set to.</summary>
        public void DisableOnDemandBBComputation()
        {
            _onDemandBoundingBox = false;
        }

        /// <summary>The bounding box grows with the scene but does not shrink; starts from the scene as it is.</summary>
        public void EnableBoundingBoxExpansionAndReset()
        {
            _boundingBoxExpansion = false;
            ComputeBoundingBox();
            _boundingBoxExpansion = true;
        }

        public void DisableBoundingBoxExpansion()
        {
            _boundingBoxExpansion = false;
        }

        public void CenterRotationPivot()
        {
            if (!_pivotLocked)
            {
                _pivot = BoundingBox.Center;
                OverlayChanged();
            }
        }

        public void SetRotationPivot(PointF3D pivot)
        {
            if (!_pivotLocked)
            {
                _pivot = pivot;
                OverlayChanged();
            }
        }

        /// <summary>While locked, the pivot stays where it is.</summary>
        public void LockRotationPivot(bool locked)
        {
            _pivotLocked = locked;
        }

        /// <summary>Looks at the XY plane (down the Z axis) and fits the scene.</summary>
        public void ResetViewToXYPlane() => ResetView(0, 0);

        /// <summary>Looks at the XZ plane (along the Y axis) and fits the scene.</summary>
        public void ResetViewToXZPlane() => ResetView(0, -90);

        /// <summary>Looks at the YZ plane (along the X axis) and fits the scene.</summary>
        public void ResetViewToYZPlane() => ResetView(-90, -90);

        /// <summary>
        /// Scene to window: the point relative to the pivot is turned by the yaw (about Z) and then the pitch (about
        /// X), scaled by the zoom (and by the perspective for depth), with Y up, about the window centre plus the pan.
        /// </summary>
        internal PointF Project(PointF3D p, Size size, out float depth)
        {
            double yaw = _yaw * Math.PI / 180, pitch = _pitch * Math.PI / 180;
            double x = p.X - _pivot.X, y = p.Y - _pivot.Y, z = p.Z - _pivot.Z;
            double x1 = x * Math.Cos(yaw) - y * Math.Sin(yaw), y1 = x * Math.Sin(yaw) + y * Math.Cos(yaw);
            double y2 = y1 * Math.Cos(pitch) - z * Math.Sin(pitch), z2 = y1 * Math.Sin(pitch) + z * Math.Cos(pitch);
            double scale = _zoom;
            if (!_ortho)
            {
                double distance = 3 * Radius();
                scale *= distance / Math.Max(distance - z2, distance * 0.1);
            }

            depth = (float)-z2;
            return new PointF((float)(size.Width / 2.0 + _pan.X + x1 * scale), (float)(size.Height / 2.0 + _pan.Y - y2 * scale));
        }

        protected override void Render(Graphics g, Size size)
        {
            if (_invertColors)
            {
                using (var picture = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1), PixelFormat.Format32bppArgb))
                using (var attributes = new ImageAttributes())
                {
                    using (Graphics pg = Graphics.FromImage(picture))
                    {
                        RenderScene(pg, size);
                    }

                    attributes.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new float[] { -1, 0, 0, 0, 0 }, new float[] { 0, -1, 0, 0, 0 }, new float[] { 0, 0, -1, 0, 0 },
                        new float[] { 0, 0, 0, 1, 0 }, new float[] { 1, 1, 1, 0, 1 }
                    }));
                    g.DrawImage(picture, new Rectangle(Point.Empty, size), 0, 0, picture.Width, picture.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            else
            {
                RenderScene(g, size);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (EventsRegistered)
            {
                Focus();
                bool taken = Overlays.OfType<GLOverlay3DBase>().Reverse().Where(o => o.Visible && o.IsHud).Any(o => o.MouseDown(e));
                _dragFrom = taken ? (Point?)null : e.Location;
                _dragButton = e.Button;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragFrom.HasValue)
            {
                int dx = e.X - _dragFrom.Value.X, dy = e.Y - _dragFrom.Value.Y;
                if (_dragButton == MouseButtons.Left && !LockRotation)
                {
                    _yaw += dx * 0.5f;
                    _pitch = Math.Max(-180, Math.Min(180, _pitch - dy * 0.5f));
                }
                else
                {
                    _pan = new PointF(_pan.X + dx, _pan.Y + dy);
                }

                _dragFrom = e.Location;
                RefreshWindow();
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragFrom = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (EventsRegistered && e.Delta != 0)
            {
                _zoom = Math.Max(1e-6f, Math.Min(1e6f, _zoom * (float)Math.Pow(1.2, e.Delta / 120.0)));
                ZoomChanged?.Invoke(this, EventArgs.Empty);
                RefreshWindow();
            }

            base.OnMouseWheel(e);
        }

        private void RenderScene(Graphics g, Size size)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackgroundColor.IsEmpty ? BackColor : BackgroundColor);
            var context = new Canvas3DContext(g, size, this);
            GLOverlay3DBase[] overlays = Overlays.OfType<GLOverlay3DBase>().Where(o => o.Visible).ToArray();
            foreach (GLOverlay3DBase overlay in overlays.Where(o => !o.IsHud).Concat(overlays.Where(o => o.IsHud)))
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

        private void ResetView(float yaw, float pitch)
        {
            _yaw = yaw;
            _pitch = pitch;
            _pan = PointF.Empty;
            CenterRotationPivot();
            Size size = ClientSize;
            double radius = Radius();
            if (size.Width > 0 && size.Height > 0 && radius > 0)
            {
                _zoom = (float)(0.9 * Math.Min(size.Width, size.Height) / (2 * radius));
                ZoomChanged?.Invoke(this, EventArgs.Empty);
            }

            OverlayChanged();
        }

        private double Radius()
        {
            RectangleF3D box = _boundingBox;
            double radius = 0.5 * Math.Sqrt(box.SizeX * box.SizeX + box.SizeY * box.SizeY + box.SizeZ * box.SizeZ);
            return radius > 0 ? radius : 1;
        }

        private void ComputeBoundingBox()
        {
            List<PointF3D> points = Overlays.OfType<GLOverlay3DBase>().Where(o => o.Visible && !o.IsHud)
                .SelectMany(o => o.ScenePoints)
                .Where(p => !float.IsNaN(p.X) && !float.IsNaN(p.Y) && !float.IsNaN(p.Z)).ToList();
            if (points.Count == 0)
            {
                return;
            }

            RectangleF3D box = _boundingBoxExpansion ? _boundingBox : new RectangleF3D(points[0], new PointF3D());
            foreach (PointF3D p in points)
            {
                box = box.Union(p);
            }

            _boundingBox = box;
        }
    }
}
