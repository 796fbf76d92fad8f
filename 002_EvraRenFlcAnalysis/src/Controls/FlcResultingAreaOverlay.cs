/*
 * Adds one user-drawn crack line to the resulting-area overlay, using a separate lines overlay
 * registered on the same canvas. Canvas mouse handlers let the user create it by dragging (press,
 * move, release) or by two clicks. When entry ends, CommitCrackLine writes the line into the path
 * info, or DoubleLine.Invalid when no line is left. UpdateGrid works the other way and redraws the
 * overlay from the path info.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.FlcAnalysis.Controls
{
    public sealed class FlcResultingAreaOverlay : ResultingAreaOverlayBase
    {
        private static readonly Color CrackLineColor = Color.Black;
        /// <summary>
        /// Holds at most one line, kept at index 0. It is registered with the canvas so the canvas
        /// draws it with the base overlays.
        /// </summary>
        private readonly LinesOverlay _crackLineOverlay;
        private IFlcPathInfo _pathInfo;
        private bool _crackLineInputEnabled;
        /// <summary>
        /// _crackLineInputEnabled decides whether presses start entry; _enteringCrackLine is true
        /// only from the first press until the end point is fixed.
        /// </summary>
        private bool _enteringCrackLine;

        public FlcResultingAreaOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas)
        {
            // Moving and selecting start off; SetCrackLineInteractivityEnabled turns both on so an
            // existing line can be edited.
            _crackLineOverlay = new LinesOverlay(glCanvas, false)
            {
                MovementEnabled = false,
                SelectionEnabled = false,
            };
            _crackLineOverlay.MarkerMoved += (s, e) => GLCanvas.RefreshWindow();
            // Moving a marker only repaints. Selecting the line commits the current marker
            // positions, which is how a dragged marker reaches the path info.
            _crackLineOverlay.LineSelected += (s, e) => CommitCrackLine();
            glCanvas.RegisterOverlay(_crackLineOverlay);
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
        }

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;
                _crackLineOverlay.Visible = value;
            }
        }

        protected override IPathInfo PathInfo => _pathInfo;

        /// <summary>
        /// Must be called before UpdateGrid or any commit, because both read the path info without
        /// a null check.
        /// </summary>
        public void SetPathInfo(IFlcPathInfo pathInfo)
        {
            _pathInfo = pathInfo;
        }

        public void SetEnteringPathsEnabled(bool value)
        {
            _crackLineInputEnabled = value;
            // Turning input off during entry ends it and stores the line as it is at that moment.
            if (!value && _enteringCrackLine)
            {
                _enteringCrackLine = false;
                CommitCrackLine();
            }
        }

        public void SetCrackLineInteractivityEnabled(bool value)
        {
            _crackLineOverlay.MovementEnabled = value;
            _crackLineOverlay.SelectionEnabled = value;
        }

        protected override void UpdateGrid(IGridInfo gridInfo, IGridData gridData)
        {
            base.UpdateGrid(gridInfo, gridData);
            // crackline
            if (!_pathInfo.CrackLine.IsValid)
            {
                _crackLineOverlay.Lines.Clear();
            }
            else
            {
                var line = _crackLineOverlay.Lines.AddOrModify(0);
                line.StartMarker.Position = _pathInfo.CrackLine.StartPoint.ToPointF();
                line.EndMarker.Position = _pathInfo.CrackLine.EndPoint.ToPointF();
                line.LineColor = CrackLineColor;
            }
        }

        protected override void Overlay_PolygonMovedOrSelected(object sender, PolygonChangedOrSelectedEventArgs e)
        {
            // A right click on a polygon cycles the shown data between real and relative
            // thickness; other buttons do nothing here.
            if (e.Button == MouseButtons.Right)
            {
                RefDataPx.ResultingGridModifier.CycleDisplayedDataType(PrimitiveType,
                    GraphDataValueType.ThicknessReal, GraphDataValueType.ThicknessRelative);
            }
        }

        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (!_crackLineInputEnabled || e.Button != MouseButtons.Left)
            {
                return;
            }
            // A press while not entering, with a line already shown, deletes that line and stores
            // Invalid. The next press starts a new line.
            if (!_enteringCrackLine && _crackLineOverlay.Lines.Count > 0)
            {
                _crackLineOverlay.Lines.Clear();
                CommitCrackLine();
                return;
            }
            PointF imagePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            // A second press while entering only happens after the first release landed on the
            // start marker, which left entry open (click-click entry).
            if (!_enteringCrackLine)
            {
                _crackLineOverlay.Lines.Clear();
                // Start and end both begin at the press point, so the line has zero length until
                // the mouse moves.
                var line = _crackLineOverlay.Lines.AddOrModify(0);
                line.StartMarker.Position = imagePoint;
                line.EndMarker.Position = imagePoint;
                line.LineColor = CrackLineColor;
                _enteringCrackLine = true;
            }
            else
            {
                // crack line length cannot be zero
                if (_crackLineOverlay.Lines.First().StartMarker.HitTest(imagePoint))
                {
                    _crackLineOverlay.Lines.Clear();
                }
                // Either way entry ends here. If the press hit the start marker, the line was
                // cleared above and the commit stores Invalid.
                _enteringCrackLine = false;
                CommitCrackLine();
            }
        }

        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_enteringCrackLine)
            {
                return;
            }
            PointF imagePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            // The end marker follows the cursor on every move; the path info stays unchanged until
            // a commit.
            var line = _crackLineOverlay.Lines.First();
            line.EndMarker.Position = imagePoint;
            GLCanvas.RefreshWindow();
        }

        private void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_crackLineInputEnabled || e.Button != MouseButtons.Left || !_enteringCrackLine)
            {
                return;
            }
            var line = _crackLineOverlay.Lines.First();
            PointF imagePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            // crack line length cannot be zero, so keep entering line
            if (line.StartMarker.HitTest(imagePoint))
            {
                return;
            }
            // A release away from the start marker ends drag entry. For example, press at (10,10)
            // and release at (50,30) stores a line from (10,10) to (50,30).
            _enteringCrackLine = false;
            CommitCrackLine();
        }

        private void CommitCrackLine()
        {
            // With no line, the path info gets DoubleLine.Invalid, which UpdateGrid later turns
            // back into an empty overlay.
            if (_crackLineOverlay.Lines.Count == 0)
            {
                _pathInfo.CrackLine = DoubleLine.Invalid;
                return;
            }
            var line = _crackLineOverlay.Lines[0];
            // Marker positions are image coordinates and are converted to DoublePoint for the
            // stored line.
            _pathInfo.CrackLine = new DoubleLine((DoublePoint)line.StartMarker.Position, (DoublePoint)line.EndMarker.Position);
        }
    }
}
