// Stand-in for OxyPlot.WindowsForms (not served): the PlotView control. It draws its PlotModel with GDI+ through
// OxyPlot's render-context interface, hands mouse and key input to its controller, and shows the tracker and the
// zoom rectangle that the controller's manipulators ask for.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel _model;
        private IPlotController _defaultController;
        private GraphicsRenderContext _renderContext;
        private TrackerHitResult _tracker;
        private OxyRect? _zoomRectangle;

        public PlotView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public PlotModel Model
        {
            get => _model;
            set
            {
                if (_model == value) return;
                ((IPlotModel)_model)?.AttachPlotView(null);
                _model = value;
                ((IPlotModel)_model)?.AttachPlotView(this);
                InvalidatePlot(true);
            }
        }

        /// <summary>The controller that handles the input; a default one when none is set.</summary>
        public IPlotController Controller { get; set; }

        public Cursor PanCursor { get; set; } = Cursors.Hand;

        public PlotModel ActualModel => _model;

        Model IView.ActualModel => _model;

        public IController ActualController => Controller ?? (_defaultController ?? (_defaultController = new PlotController()));

        public OxyRect ClientArea => new OxyRect(0, 0, ClientSize.Width, ClientSize.Height);

        /// <summary>Updates the model (its data too when asked) and redraws, from any thread.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            var model = _model;
            if (model != null)
            {
                lock (model.SyncRoot)
                {
                    ((IPlotModel)model).Update(updateData);
                }
            }

            if (InvokeRequired)
            {
                BeginInvoke((Action)Invalidate);
            }
            else
            {
                Invalidate();
            }
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            _tracker = trackerHitResult;
            Invalidate();
        }

        public void HideTracker()
        {
            if (_tracker == null) return;
            _tracker = null;
            Invalidate();
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
            _zoomRectangle = rectangle;
            Invalidate();
        }

        public void HideZoomRectangle()
        {
            _zoomRectangle = null;
            Invalidate();
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan:
                    Cursor = PanCursor;
                    break;
                // The zoom cursors are fixed here. OxyPlot's PlotView takes them from its
                // ZoomRectangleCursor, ZoomHorizontalCursor and ZoomVerticalCursor properties,
                // which default to these same cursors; only the pan cursor can be set on this
                // stub.
                case CursorType.ZoomRectangle:
                    Cursor = Cursors.SizeNWSE;
                    break;
                case CursorType.ZoomHorizontal:
                    Cursor = Cursors.SizeWE;
                    break;
                case CursorType.ZoomVertical:
                    Cursor = Cursors.SizeNS;
                    break;
                default:
                    Cursor = Cursors.Arrow;
                    break;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            var model = _model;
            if (model == null) return;

            if (_renderContext == null)
            {
                _renderContext = new GraphicsRenderContext(e.Graphics) { RendersToScreen = true };
            }
            else
            {
                _renderContext.SetGraphicsTarget(e.Graphics);
            }

            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Render(_renderContext, ClientArea);
            }

            if (_zoomRectangle is OxyRect zoom)
            {
                using (var brush = new SolidBrush(Color.FromArgb(40, Color.Yellow)))
                using (var pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    e.Graphics.FillRectangle(brush, (float)zoom.Left, (float)zoom.Top, (float)zoom.Width, (float)zoom.Height);
                    e.Graphics.DrawRectangle(pen, (float)zoom.Left, (float)zoom.Top, (float)zoom.Width, (float)zoom.Height);
                }
            }

            if (_tracker != null && !string.IsNullOrEmpty(_tracker.Text))
            {
                DrawTracker(e.Graphics, _tracker);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Capture = true;
            ActualController.HandleMouseDown(this, new OxyMouseDownEventArgs
            {
                ChangedButton = ToOxyButton(e.Button),
                ClickCount = e.Clicks,
                Position = new ScreenPoint(e.X, e.Y),
                ModifierKeys = ModifierKeysNow()
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ActualController.HandleMouseMove(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
            ActualController.HandleMouseUp(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ActualController.HandleMouseWheel(this, new OxyMouseWheelEventArgs { Delta = e.Delta, Position = new ScreenPoint(e.X, e.Y), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            ActualController.HandleMouseEnter(this, new OxyMouseEventArgs { Position = PointToClientScreenPoint(), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ActualController.HandleMouseLeave(this, new OxyMouseEventArgs { Position = PointToClientScreenPoint(), ModifierKeys = ModifierKeysNow() });
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var key = e.KeyCode == Keys.Back ? OxyKey.Backspace
                : e.KeyCode == Keys.Return ? OxyKey.Enter
                : Enum.TryParse(e.KeyCode.ToString(), out OxyKey parsed) ? parsed : OxyKey.Unknown;
            e.Handled = ActualController.HandleKeyDown(this, new OxyKeyEventArgs { Key = key, ModifierKeys = ModifierKeysNow() });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _renderContext?.Dispose();
                _renderContext = null;
            }

            base.Dispose(disposing);
        }

        private ScreenPoint PointToClientScreenPoint()
        {
            var p = PointToClient(MousePosition);
            return new ScreenPoint(p.X, p.Y);
        }

        private static OxyMouseButton ToOxyButton(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left: return OxyMouseButton.Left;
                case MouseButtons.Middle: return OxyMouseButton.Middle;
                case MouseButtons.Right: return OxyMouseButton.Right;
                case MouseButtons.XButton1: return OxyMouseButton.XButton1;
                case MouseButtons.XButton2: return OxyMouseButton.XButton2;
                default: return OxyMouseButton.None;
            }
        }

        private static OxyModifierKeys ModifierKeysNow()
        {
            var keys = OxyModifierKeys.None;
            if ((ModifierKeys & Keys.Shift) == Keys.Shift) keys |= OxyModifierKeys.Shift;
            if ((ModifierKeys & Keys.Control) == Keys.Control) keys |= OxyModifierKeys.Control;
            if ((ModifierKeys & Keys.Alt) == Keys.Alt) keys |= OxyModifierKeys.Alt;
            return keys;
        }

        /// <summary>The tracker's text in a framed box beside the tracked point, kept inside the control.</summary>
        private void DrawTracker(Graphics graphics, TrackerHitResult tracker)
        {
            var size = graphics.MeasureString(tracker.Text, Font);
            float x = (float)tracker.Position.X + 8;
            float y = (float)tracker.Position.Y - size.Height - 8;
            x = Math.Max(0, Math.Min(x, ClientSize.Width - size.Width - 1));
            y = Math.Max(0, Math.Min(y, ClientSize.Height - size.Height - 1));
            using (var brush = new SolidBrush(Color.FromArgb(230, Color.White)))
            {
                graphics.FillRectangle(brush, x, y, size.Width, size.Height);
            }

            graphics.DrawRectangle(Pens.Black, x, y, size.Width, size.Height);
            graphics.DrawString(tracker.Text, Font, Brushes.Black, x, y);
            graphics.DrawLine(Pens.Gray, (float)tracker.Position.X - 5, (float)tracker.Position.Y, (float)tracker.Position.X + 5, (float)tracker.Position.Y);
            graphics.DrawLine(Pens.Gray, (float)tracker.Position.X, (float)tracker.Position.Y - 5, (float)tracker.Position.X, (float)tracker.Position.Y + 5);
        }
    }
}
