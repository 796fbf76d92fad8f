// Stand-in for OpenGLCanvas2DLib.GLOverlayBase and GLSceneOverlayBase (the renderer's 2D overlays, not served), with
// the common base of its HUDs: a layer of the 2D canvas that draws itself with GDI+ and, when selection or movement is
// enabled, takes mouse presses and drags that hit its components. Scene overlays (images, masks) can be warped by a
// perspective transform; HUDs are drawn in window coordinates on top.
using System;
using System.Drawing;

namespace OpenGLCanvas2DLib
{
    public abstract class GLOverlayBase : OpenGLCanvasBase.OverlayBase
    {
        private bool _movementEnabled = true;
        private bool _selectionEnabled = true;

        protected GLOverlayBase(OpenGLCanvas2D canvas, bool creatingSuspended)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>Whether components can be dragged.</summary>
        public bool MovementEnabled
        {
            get => _movementEnabled;
            set => _movementEnabled = value;
        }

        /// <summary>Whether clicks on components raise the selection events.</summary>
        public bool SelectionEnabled
        {
            get => _selectionEnabled;
            set => _selectionEnabled = value;
        }

        /// <summary>Probes and other components are hidden by the canvas's HideComponentOverlays.</summary>
        internal virtual bool IsComponentOverlay => true;

        /// <summary>HUDs are drawn in window coordinates on top of everything.</summary>
        internal virtual bool IsHud => false;

        /// <summary>The image area the overlay covers, for fitting the view; null when it covers none.</summary>
        internal virtual RectangleF? SceneBounds => null;

        internal abstract void Draw(Canvas2DContext context);

        /// <summary>A press; true when the overlay took it (then drags and the release go to it).</summary>
        internal virtual bool MouseDown(CanvasInput input) => false;

        /// <summary>What a drag of the component taken by the last press does.</summary>
        internal Action<CanvasInput> DragAction { get; set; }

        internal virtual void MouseDrag(CanvasInput input)
        {
            DragAction?.Invoke(input);
        }

        internal virtual void MouseUp(CanvasInput input)
        {
            DragAction = null;
        }

        /// <summary>The first item (from the top, i.e. the last one) of <paramref name="count"/> whose hit test gives a drag.</summary>
        internal bool TakePress(int count, Func<int, Action<CanvasInput>> hit, Action<int> select)
        {
            for (int id = count - 1; id >= 0; id--)
            {
                Action<CanvasInput> drag = hit(id);
                if (drag != null)
                {
                    DragAction = drag;
                    if (SelectionEnabled)
                    {
                        select(id);
                    }

                    return true;
                }
            }

            return false;
        }
    }

    public abstract class GLSceneOverlayBase : GLOverlayBase
    {
        private float _sxx = 1, _sxy, _syx, _syy = 1, _tx, _ty, _px, _py;

        protected GLSceneOverlayBase(OpenGLCanvas2D canvas, bool creatingSuspended)
            : base(canvas, creatingSuspended)
        {
        }

        internal override bool IsComponentOverlay => false;

        internal bool IsAffine => _px == 0 && _py == 0;

        /// <summary>
        /// Warps the overlay: a point (x, y) of it is drawn at ((sxx x + sxy y + tx) / w, (syx x + syy y + ty) / w)
        /// with w = px x + py y + 1.
        /// </summary>
        public void SetPerspectiveWarp(float sxx, float sxy, float syx, float syy, float tx, float ty, float px, float py)
        {
            _sxx = sxx;
            _sxy = sxy;
            _syx = syx;
            _syy = syy;
            _tx = tx;
            _ty = ty;
            _px = px;
            _py = py;
            Changed();
        }

        internal PointF Warp(PointF p)
        {
            float w = _px * p.X + _py * p.Y + 1;
            if (Math.Abs(w) < 1e-12f)
            {
                w = 1e-12f;
            }

            return new PointF((_sxx * p.X + _sxy * p.Y + _tx) / w, (_syx * p.X + _syy * p.Y + _ty) / w);
        }

        /// <summary>The bounds of <paramref name="rect"/> after the warp.</summary>
        internal RectangleF WarpBounds(RectangleF rect)
        {
            PointF[] corners =
            {
                Warp(new PointF(rect.Left, rect.Top)), Warp(new PointF(rect.Right, rect.Top)),
                Warp(new PointF(rect.Left, rect.Bottom)), Warp(new PointF(rect.Right, rect.Bottom))
            };
            return Draw2D.Bounds(corners);
        }
    }

    public abstract class GLHudBase : GLOverlayBase
    {
        protected GLHudBase(OpenGLCanvas2D canvas, bool creatingSuspended)
            : base(canvas, creatingSuspended)
        {
        }

        internal override bool IsComponentOverlay => false;

        internal override bool IsHud => true;
    }
}
