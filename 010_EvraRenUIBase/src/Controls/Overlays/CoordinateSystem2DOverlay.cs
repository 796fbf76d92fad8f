/*
 * Draws a 2D coordinate system on an OpenGL canvas in one of two forms: a perspective overlay with
 * origin, X, Y and XY markers, or a lattice of grid nodes spaced by a step taken from presentation
 * settings. The system's MetrologyToolShown flag decides which of the two registered overlays is
 * visible, and each refresh returns early for a hidden overlay. The lattice is rebuilt by both
 * SetCoordinateSystem and SetCanvasMetrics. It is not built while the canvas size has a zero side.
 * With points in pixels, positions are image pixels obtained through the system's px/mm
 * conversions; otherwise markers and lattice are laid out directly in millimetres and cannot be
 * dragged or selected. Dragging a marker writes its position back into the system, and a right
 * click opens a context menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    /// Owns both overlays and keeps them in step with the current coordinate system and the visible
    /// canvas rectangle; both start hidden until a system is set.
    /// </summary>
    public sealed class CoordinateSystem2DOverlay
    {
        /// <summary>
        /// Caps the grid steps counted from the origin in each direction, so the lattice has at
        /// most 201 columns and 201 rows before limiting lines are inserted.
        /// </summary>
        private const int MaxLatticeSpanFromOrigin = 100;

        private readonly PerspectiveOverlay _mainOverlay;
        private readonly LatticeOverlay _metrologyToolOverlay;
        private readonly CoordinateSystem2DContextMenu _contextMenu;

        /// <summary>
        /// Fixed at construction. True means positions are image pixels derived through the
        /// coordinate system. False means millimetres are used directly, and marker movement and
        /// selection stay off.
        /// </summary>
        private readonly bool _pointsInPx;

        /// <summary>
        /// Visible canvas rectangle, in the same units as overlay positions; a zero width or height
        /// stops the lattice from being built.
        /// </summary>
        private DoublePoint _canvasTopLeft;
        private DoublePoint _canvasSize;
        private CoordinateSystem2D _coordinateSystem;
        private bool _interactivityEnabled = true;
        private bool _manipulationAndSelectionEnabled = true;
        #region Construction
        /// <summary>
        /// Registers both overlays hidden; only the perspective overlay's drag and selection events
        /// are routed here, the lattice overlay has no handlers.
        /// </summary>
        public CoordinateSystem2DOverlay(OpenGLCanvas2D glCanvas, bool pointsInPx)
        {
            _pointsInPx = pointsInPx;

            _mainOverlay = new PerspectiveOverlay(glCanvas, false)
            {
                Visible = false,
                TextColor = Color.Yellow,
                QuadColor = Color.DodgerBlue,
                SecondaryColor = Color.DarkBlue,
            };
            glCanvas.RegisterOverlay(_mainOverlay);

            _metrologyToolOverlay = new LatticeOverlay(glCanvas, false) { Visible = false };
            glCanvas.RegisterOverlay(_metrologyToolOverlay);

            _mainOverlay.MarkerMoved += Overlay_MarkerMoved;
            _mainOverlay.PerspectiveSelected += Overlay_PerspectiveSelected;
            _contextMenu = new CoordinateSystem2DContextMenu(glCanvas);
        }
        #endregion
        public bool Visible
        {
            get
            {
                return _mainOverlay.Visible || _metrologyToolOverlay.Visible;
            }
        }

        /// <summary>
        /// Changing this flag reapplies visibility and the movement/selection switches at once, but
        /// does not reposition markers.
        /// </summary>
        public bool InteractivityEnabled
        {
            get
            {
                return _interactivityEnabled;
            }
            set
            {
                _interactivityEnabled = value;
                UpdateVisibilityAndInteractivity();
            }
        }

        public bool ManipulationAndSelectionEnabled
        {
            get { return _manipulationAndSelectionEnabled; }
            set
            {
                _manipulationAndSelectionEnabled = value;
                UpdateVisibilityAndInteractivity();
            }
        }

        /// <summary>
        /// The setter only stores the reference; overlays keep their old state until
        /// SetCoordinateSystem runs.
        /// </summary>
        public CoordinateSystem2D CoordinateSystem
        {
            get { return _coordinateSystem; }
            set { _coordinateSystem = value; }
        }

        /// <summary>
        /// Visibility is applied first because both refresh methods return early when their overlay
        /// is hidden; the reverse order would skip drawing a system that has just become visible.
        /// </summary>
        public void SetCoordinateSystem(CoordinateSystem2D coordinateSystem)
        {
            CoordinateSystem = coordinateSystem;
            UpdateVisibilityAndInteractivity();
            UpdateMainOverlayIfNeeded();
            UpdateMetrologyToolOverlayIfNeeded();
        }

        /// <summary>
        /// Exact-equality guard: an unchanged rectangle does not rebuild the lattice. The
        /// perspective overlay is never refreshed from here.
        /// </summary>
        public void SetCanvasMetrics(DoublePoint topLeft, DoublePoint size)
        {
            if (Math.Abs(_canvasTopLeft.X - topLeft.X) < double.Epsilon &&
                Math.Abs(_canvasTopLeft.Y - topLeft.Y) < double.Epsilon &&
                Math.Abs(_canvasSize.X - size.X) < double.Epsilon &&
                Math.Abs(_canvasSize.Y - size.Y) < double.Epsilon)
            {
                return;
            }

            _canvasTopLeft = topLeft;
            _canvasSize = size;
            UpdateMetrologyToolOverlayIfNeeded();
        }
        /// <summary>
        /// Main overlay and lattice are mutually exclusive through MetrologyToolShown, and both
        /// hide when there is no system or it is not Shown. Movement also needs pixel mode and an
        /// unlocked position; selection needs pixel mode and both enable flags.
        /// </summary>
        private void UpdateVisibilityAndInteractivity()
        {
            _mainOverlay.Visible = CoordinateSystem != null && CoordinateSystem.Shown && !CoordinateSystem.MetrologyToolShown;
            _mainOverlay.MovementEnabled = _pointsInPx &&
                                           InteractivityEnabled &&
                                           ManipulationAndSelectionEnabled &&
                                           CoordinateSystem != null &&
                                           !CoordinateSystem.PositionLocked;
            _mainOverlay.SelectionEnabled = _pointsInPx && InteractivityEnabled && ManipulationAndSelectionEnabled;
            _metrologyToolOverlay.Visible = CoordinateSystem != null && CoordinateSystem.Shown && CoordinateSystem.MetrologyToolShown;
        }

        /// <summary>
        /// Visible implies a non-null CoordinateSystem, so this early return also guards every
        /// dereference below.
        /// </summary>
        private void UpdateMainOverlayIfNeeded()
        {
            if (!_mainOverlay.Visible)
            {
                return;
            }

            if (_pointsInPx)
            {
                _mainOverlay.Marker0.Position = CoordinateSystem.Point0Px;
                _mainOverlay.MarkerX.Position = CoordinateSystem.PointXPx;
                _mainOverlay.MarkerY.Position = CoordinateSystem.PointYPx;
                _mainOverlay.MarkerXy.Position = CoordinateSystem.PointXyPx;

                var originMM = CoordinateSystem.OriginPositionMm;
                // The origin label shows millimetre coordinates to three decimals, and is cleared
                // when the origin is invalid.
                _mainOverlay.Marker0.Info = originMM.IsValid ? $"[{originMM.X:0.000}; {originMM.Y:0.000}]" : string.Empty;
                _mainOverlay.CentralLabel = "1px = " + CoordinateSystem.PxToMmRatio.ToStringInUi() + " mm";
            }
            else
            {
                // In millimetre mode the markers form a square of side DistanceMm at (0, 0);
                // DistanceMm = 10 gives (0,0), (10,0), (0,10) and (10,10).
                _mainOverlay.Marker0.Position = new PointF(0, 0);
                _mainOverlay.MarkerX.Position = new PointF((float)CoordinateSystem.DistanceMm, 0);
                _mainOverlay.MarkerY.Position = new PointF(0, (float)CoordinateSystem.DistanceMm);
                _mainOverlay.MarkerXy.Position = new PointF((float)CoordinateSystem.DistanceMm, (float)CoordinateSystem.DistanceMm);
            }

            // The fourth corner is editable only when the system has perspective or free editing
            // is on.
            _mainOverlay.MarkerXy.IsEnabled = CoordinateSystem.HasPerspective || CoordinateSystem.FreeEditingEnabled;

            _mainOverlay.AxisLabel = CoordinateSystem.DistanceMm.ToStringInUi() + " mm";
        }

        /// <summary>
        /// Builds the lattice in steps. It picks an origin in mm and counts how many steps fit on
        /// the canvas in each direction. It then inserts limiting lines and maps every node to a
        /// canvas position, or to null when the node is off the canvas.
        /// </summary>
        private void UpdateMetrologyToolOverlayIfNeeded()
        {
            // Span counting needs a real area, so a hidden lattice or a zero-sided canvas leaves
            // the previous lattice data in place.
            if (!_metrologyToolOverlay.Visible || Math.Abs(_canvasSize.X) < double.Epsilon || Math.Abs(_canvasSize.Y) < double.Epsilon)
            {
                return;
            }

            //1. find initial lattice indices so that the origin is at visible part
            var presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            var speSettings = presentationSettings.MetrologyToolParameters;
            double stepMm = presentationSettings.MetrologyToolParameters.ScaleStepMm;
            DoublePoint originMm;
            if (_pointsInPx)
            {
                // An on-screen origin anchors the lattice. Otherwise the canvas centre in mm is
                // rounded down to a multiple of the step: step 5 mm and centre (12.3, -7.1) give
                // (10, -10).
                if (CheckImagePointValidity(CoordinateSystem.Point0Px))
                {
                    originMm = CoordinateSystem.OriginPositionMm;
                }
                else
                {
                    var centerMm = CoordinateSystem.ConvertPxToMm(new DoublePoint(
                                _canvasTopLeft.X + _canvasSize.X * 0.5,
                                _canvasTopLeft.Y + _canvasSize.Y * 0.5));
                    //to start from the nearest positions
                    originMm = new DoublePoint(
                                Math.Floor(centerMm.X / stepMm) * stepMm,
                                Math.Floor(centerMm.Y / stepMm) * stepMm);

                }
            }
            else
            {
                // In millimetre mode the lattice always starts at (0, 0).
                originMm = new DoublePoint(0, 0);
            }

            // Each span is the number of consecutive in-canvas nodes beyond the origin in one
            // direction.
            int xNegSpan = ComputeLatticeSpanFromOrigin(originMm, -stepMm, 0);
            int xPosSpan = ComputeLatticeSpanFromOrigin(originMm, stepMm, 0);
            int yNegSpan = ComputeLatticeSpanFromOrigin(originMm, 0, -stepMm);
            int yPosSpan = ComputeLatticeSpanFromOrigin(originMm, 0, stepMm);

            // Values run from origin - xNegSpan*step to origin + xPosSpan*step, so the origin sits
            // at index xNegSpan. Step 5, origin 10 and spans 2 and 3 give 0, 5, 10, 15, 20, 25,
            // with the origin at index 2.
            var columnsMm = Enumerable.Range(0, xNegSpan + xPosSpan + 1).Select(item => ((item - xNegSpan) * stepMm + originMm.X)).ToList();
            var rowsMm = Enumerable.Range(0, yNegSpan + yPosSpan + 1).Select(item => ((item - yNegSpan) * stepMm + originMm.Y)).ToList();

            //2. find possibly skipped/limiting lines
            var leftLimitingIndices = new List<int>();
            var rightLimitingIndices = new List<int>();

            // X limiting lines may insert columns. The left list receives indices of columns that
            // equal a limit, the right list the positions where limit values were inserted. The
            // returned index locates the Y axis column after insertions.
            double[] xLimitingLinesMm = new[] { speSettings.FirstXLimitingLineMm, speSettings.SecondXLimitingLineMm };
            int yAxisIndex = ProcessLimitingLines(xLimitingLinesMm, leftLimitingIndices, rightLimitingIndices, columnsMm, xNegSpan);

            var bottomLimitingIndices = new List<int>();
            var topLimitingIndices = new List<int>();

            // Same for rows with the Y limiting lines; the result locates the X axis row.
            double[] yLimitingLinesMm = new[] { speSettings.FirstYLimitingLineMm, speSettings.SecondYLimitingLineMm };
            int xAxisIndex = ProcessLimitingLines(yLimitingLinesMm, bottomLimitingIndices, topLimitingIndices, rowsMm, yNegSpan);

            //3. find the realpoints
            var pointOcclusion = new PointF?[rowsMm.Count, columnsMm.Count];

            for (int rowNo = 0; rowNo < rowsMm.Count; rowNo++)
            {
                double yMm = rowsMm[rowNo];

                for (int columnNo = 0; columnNo < columnsMm.Count; columnNo++)
                {
                    double xMm = columnsMm[columnNo];
                    var pointMm = new DoublePoint(xMm, yMm);
                    if (_pointsInPx)
                    {
                        // Each mm node is projected to the image and kept only when it lands
                        // inside the canvas.
                        var pointPx = CoordinateSystem.ConvertMmToPx(pointMm);
                        if (CheckImagePointValidity(pointPx))
                        {
                            pointOcclusion[rowNo, columnNo] = pointPx.ToPointF();
                        }
                    }
                    else
                    {
                        if (CheckImagePointValidity(pointMm))
                        {
                            pointOcclusion[rowNo, columnNo] = pointMm.ToPointF();
                        }
                    }
                }
            }
            // Passes the node grid, both axis indices, the index lists per direction and every
            // column and row value in mm, narrowed to float.
            _metrologyToolOverlay.SetData(
                     pointOcclusion,
                     xAxisIndex,
                     yAxisIndex,
                     leftLimitingIndices.ToArray(),
                     bottomLimitingIndices.ToArray(),
                     rightLimitingIndices.ToArray(),
                     topLimitingIndices.ToArray(),
                     columnsMm.Select(item => (float)item).ToArray(),
                     rowsMm.Select(item => (float)item).ToArray(),
                     false);
        }

        /// <summary>
        /// Inclusive bounds test against the canvas rectangle; in millimetre mode it receives mm
        /// values and compares them to the same rectangle.
        /// </summary>
        private bool CheckImagePointValidity(DoublePoint pointPx)
        {
            if (pointPx.X < _canvasTopLeft.X ||
                pointPx.X > _canvasTopLeft.X + _canvasSize.X ||
                pointPx.Y < _canvasTopLeft.Y ||
                pointPx.Y > _canvasTopLeft.Y + _canvasSize.Y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Steps from the origin by (stepXMm, stepYMm) and counts consecutive nodes inside the
        /// canvas. span starts at -1 and the first pass makes it 0, so an outside first node
        /// returns 0. When nodes 1 and 2 are inside and node 3 is not, the result is 2.
        /// </summary>
        private int ComputeLatticeSpanFromOrigin(DoublePoint originMm, double stepXMm, double stepYMm)
        {

            int span = -1;
            var lastPointMM = originMm;
            var lastPointPx = _pointsInPx ? CoordinateSystem.ConvertMmToPx(originMm) : DoublePoint.Invalid;
            double minStepPx = 0.0;
            DoublePoint checkedPoint;
            do
            {
                ++span;
                lastPointMM = new DoublePoint(lastPointMM.X + stepXMm, lastPointMM.Y + stepYMm);
                if (_pointsInPx)
                {
                    var newPointPx = CoordinateSystem.ConvertMmToPx(lastPointMM);
                    var stepPx = newPointPx.DistanceTo(lastPointPx);


                    // In pixel mode the first step's pixel length becomes the reference, and a
                    // later step under 10% of it ends the count. With a first step of 40 px,
                    // counting stops once a projected step drops below 4 px.
                    if (Math.Abs(minStepPx) < double.Epsilon)
                    {
                        minStepPx = stepPx;
                    }

                    if (stepPx < minStepPx * 0.1)
                    {
                        break;
                    }

                    // lastPointPx advances only on accepted steps and is the point the loop
                    // condition tests in pixel mode.
                    lastPointPx = newPointPx;
                }
                checkedPoint = _pointsInPx ? lastPointPx : lastPointMM;
            } while (CheckImagePointValidity(checkedPoint) && span < MaxLatticeSpanFromOrigin);
            return span;
        }

        /// <summary>
        /// Keeps the non-zero limits lying between the list's first and last values, drops
        /// duplicates and sorts them, so a limit of exactly 0 is ignored. It then walks dstMmList,
        /// inserting a limit that falls strictly between two neighbours and recording that position
        /// in dstSkipIndices. Each index whose value equals a limit goes into dstLimitingIndices.
        /// The returned axis index accounts for insertions at or before it.
        /// </summary>
        private int ProcessLimitingLines(double[] limitingLinesMm, List<int> dstLimitingIndices, List<int> dstSkipIndices, List<double> dstMmList, int origAxisIndex)
        {
            var limitingMmList = limitingLinesMm.Where(item => item >= dstMmList.First() && Math.Abs(item) > double.Epsilon && item <= dstMmList.Last()).Distinct().ToList();
            limitingMmList.Sort();
            if (limitingMmList.Count == 0)
            {
                return origAxisIndex;
            }
            int axisIndex = origAxisIndex;
            // Example: values 0, 5, 10, axis index 1 and limit 2.5. At i=0, 2.5 is inserted at 1,
            // giving 0, 2.5, 5, 10. At i=1 it matches, index 1 is recorded and the axis moves to
            // 2, still pointing at 5.
            for (int i = 0; i < dstMmList.Count; ++i)
            {
                var coord = dstMmList[i];
                //not last
                if ((i + 1) < dstMmList.Count)
                {
                    var nextCoord = dstMmList[i + 1];
                    for (int j = 0; j < limitingMmList.Count; ++j)
                    {
                        var limit = limitingMmList[j];
                        // At most one limit is inserted per gap; the inserted value becomes the
                        // next coord and is matched on the following pass, while a second limit in
                        // the same gap lands in the next gap.
                        if (coord < limit && limit < nextCoord)
                        {
                            dstSkipIndices.Add(i + 1);
                            dstMmList.Insert(i + 1, limit);
                            break;//insert just one line
                        }
                        // A matched limit is consumed; j is decremented after RemoveAt so the
                        // limit that moves into slot j is still checked.
                        if (Math.Abs(coord - limit) < double.Epsilon)
                        {
                            limitingMmList.RemoveAt(j);
                            dstLimitingIndices.Add(i);
                            // Shifts the axis index when a matched line was inserted at or before it.
                            if (axisIndex >= i && dstSkipIndices.Contains(i))
                            {
                                ++axisIndex;
                            }
                            --j;
                        }
                    }
                    // Once every limit is consumed the remaining values need no checks, which also
                    // keeps the list non-empty when the last index is reached.
                    if (limitingMmList.Count == 0)
                    {
                        break;
                    }
                }
                else
                {
                    // The last value can only match a limit, never insert one.
                    if (Math.Abs(coord - limitingMmList[0]) < double.Epsilon)
                    {
                        limitingMmList.RemoveAt(0);
                        dstLimitingIndices.Add(i);
                    }
                }
            }
            return axisIndex;
        }

        /// <summary>
        /// Forwards the dragged marker's id and position; movement is enabled only while a system
        /// is set and not locked.
        /// </summary>
        private void Overlay_MarkerMoved(object sender, PerspectiveChangedEventArgs e)
        {
            CoordinateSystem.MoveCoordSystemPoint(e.MarkerId, e.MarkerPosition);
        }

        private void Overlay_PerspectiveSelected(object sender, CanvasMouseEventArgs e)
        {
            // Only right clicks open the menu, for the current system at the click location.
            if (e.Button == MouseButtons.Right)
            {
                _contextMenu.Show(CoordinateSystem, e.Location);
            }
        }
    }
}
