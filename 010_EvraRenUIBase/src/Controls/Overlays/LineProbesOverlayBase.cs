/*
 * Turns mouse input on the GL canvas into line probe edits in the reference data, and redraws
 * overlay lines from that data. Canvas mouse handlers and overlay marker events write changes
 * through RefDataPx; UpdateLines and its helpers then rebuild marker positions, colors, labels and
 * info text. Line entry is a press-move-release sequence tracked by RefDataPx.EnteringPrimitive,
 * with _draggedRelPos holding drag state between moves. When the instance is a
 * ScaleCaliperLinesOverlay, the shared coordinate system also records the source of a scale
 * change, which is reported through ScaleChanged and then reset to Undefined.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Base.Properties;
using EvraRen.Utilities;

using OpenGLCanvas2DLib;

using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    /// Handles common functionality of line probes.
    /// </summary>
    public abstract class LineProbesOverlayBase : PrimitivesOverlayBase<LinesOverlay>
    {
        /// <summary>
        /// Triggered when the scale is changed.
        /// </summary>
        public event EventHandler ScaleChanged;
        /// <summary>
        /// Triggered when the user removes the ScaleCaliper.
        /// </summary>
        public event EventHandler ScaleCaliperRemoved;
        /// <summary>
        /// Orange red color.
        /// </summary>
        private static readonly Color LongestLineSegmentColor = Color.OrangeRed;
        /// <summary>
        /// Blue color.
        /// </summary>
        private static readonly Color LongestExtendedLineSegmentColor = Color.Blue;
        /// <summary>
        /// Dark gray color.
        /// </summary>
        private static readonly Color FoundFixedColor = Color.DarkGray;
        /// <summary>
        /// Dark red color.
        /// </summary>
        private static readonly Color NotFoundColor = Color.DarkRed;
        /// <summary>
        /// Gray color.
        /// </summary>
        private static readonly Color NotFoundFixedColor = Color.Gray;
        /// <summary>
        /// Color for markers whose probe is orphaned. Divider template refresh and sizing compare
        /// MarkerColor against this value to skip orphaned dividers.
        /// </summary>
        private static readonly Color OrphanedColor = Color.DarkGray;

        /// <summary>
        /// Offset in screen pixels, converted to image units, that seeds the distance of new width
        /// markers from the middle marker.
        /// </summary>
        private const int InitialWidthPointsDistance = 30;
        private Color _markerColor;
        private Color _lineColor;
        /// <summary>
        /// Type given to the constructor; SwitchColors reads it to override the constructor colors
        /// for polyline probes and scale calipers.
        /// </summary>
        private PrimitiveType _currentType;

        private OpenGLCanvas2D _glCanvas;
        /// <summary>
        /// Relative position along the dragged line, captured on the first MarkerMoved of a drag
        /// and kept so a constant-length line moves rigidly. MouseUp clears it, and so does a
        /// failed relative change.
        /// </summary>
        private double? _draggedRelPos;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineProbesOverlayBase"/> class.
        /// </summary>
        /// <param name="glCanvas">Canvas on which the overlay will be visualized.</param>
        /// <param name="type">Type of primitive, what points will be visualized.</param>
        /// <param name="markerColor">Color of markers.</param>
        /// <param name="lineColor">Color of lines.</param>
        protected LineProbesOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType type, Color markerColor, Color lineColor)
            : base(glCanvas, type)
        {
            // Colors may be replaced later by SwitchColors, which runs at the start of each
            // UpdateLines.
            _markerColor = markerColor;
            _lineColor = lineColor;
            _currentType = type;
            // These handlers each return early while RefDataPx is null, so subscribing before
            // reference data exists is harmless.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
            _glCanvas = glCanvas;

            // Overlay events carry edits made by dragging existing markers, while the canvas
            // events above handle entry of new lines.
            Overlay.LineSelected += Overlay_LineSelected;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
            Overlay.DividingMarkerMoved += Overlay_DividingMarkerMoved;
        }

        /// <summary>
        /// Raises ScaleChanged only when a new distance exists, then feeds it to the coordinate
        /// system together with the caliper length in pixels. Because this is cast to
        /// ScaleCaliperLinesOverlay, a call is valid only on that subclass.
        /// </summary>
        public void OnScaleChanged(double? newDistance, double oldDistance, ScaleFactorDistanceChangedSource source)
        {
            if (ScaleChanged != null && newDistance != null)
            {
                ScaleFactorDistanceChangedInfo csInfo = new ScaleFactorDistanceChangedInfo
                {
                    NewDistance = newDistance,
                    OldDistance = oldDistance,
                    Source = source
                };
                // The info object is passed as the sender, not as the event args, so subscribers
                // must read distances and source from sender.
                ScaleChanged(csInfo, EventArgs.Empty);
                ((ScaleCaliperLinesOverlay)this).UpdateCoordinateSystem2DWithOverlay(
                    csInfo.NewDistance.Value, ((ScaleCaliperLinesOverlay)this).GetScaleCaliperDistancePx());
            }
        }

        public void OnScaleCaliperRemoved()
        {
            // Raised with a null sender; subscribers get no reference to this overlay.
            ScaleCaliperRemoved?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Both colors are overwritten for these two types, so for them the constructor colors
        /// never reach the drawn lines.
        /// </summary>
        private void SwitchColors()
        {
            if (_currentType == PrimitiveType.PolylineProbe)
            {
                _markerColor = Color.SaddleBrown;
                _lineColor = Color.SaddleBrown;
            }
            if (_currentType == PrimitiveType.ScaleCaliperLine)
            {
                _markerColor = Color.GreenYellow;
                _lineColor = Color.GreenYellow;
            }
        }

        /// <summary>
        /// Creates the overlay.
        /// </summary>
        /// <param name="glCanvas">Canvas on which the overlay will be created.</param>
        /// <returns>Created overlay.</returns>
        protected override LinesOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new LinesOverlay(glCanvas, false);
        }

        /// <summary>
        /// Re-evaluates all templates drawn on the GL canvas.
        /// </summary>
        public override void RefreshTemplateEvalutions()
        {
            // Without manipulation or a set template size there is nothing to evaluate, so
            // existing template colors are left as they are.
            if (!ManipulationEnabled || TemplateSize.IsEmpty)
            {
                return;
            }

            foreach (MarkerLine line in Overlay.Lines)
            {
                // Caliper lines evaluate only their dividing markers; their end markers keep
                // whatever template color they had.
                if (PrimitiveType != PrimitiveType.CaliperLine)
                {
                    if (!line.StartMarker.TemplateHidden)
                    {
                        line.StartMarker.TemplateColor = EvaluateMarkerTemplate(line.StartMarker.Position);
                    }
                    if (!line.EndMarker.TemplateHidden)
                    {
                        line.EndMarker.TemplateColor = EvaluateMarkerTemplate(line.EndMarker.Position);
                    }
                }

                if (line.DividingMarkers != null)
                {
                    // Orphaned dividers are skipped, matching UpdateTemplateSize, which gives them
                    // an empty template size.
                    foreach (NamedMarker divMarker in line.DividingMarkers.Where(item => item.MarkerColor != OrphanedColor))
                    {
                        divMarker.TemplateColor = EvaluateMarkerTemplate(divMarker.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Re-evaluates all width templates drawn on the GL canvas.
        /// </summary>
        public override void RefreshWidthTemplateEvalutions()
        {
            if (!ManipulationEnabled || WidthTemplateSize.IsEmpty)
            {
                return;
            }

            foreach (MarkerLine line in Overlay.Lines)
            {
                // Only width-tracked lines have meaningful width markers; passing true evaluates
                // against the width template instead of the marker template.
                if (line.IsWidthTrackingEnabled)
                {
                    line.MiddleMarker.FirstWidthMarker.TemplateColor = EvaluateMarkerTemplate(
                        line.MiddleMarker.FirstWidthMarker.Position, true);
                    line.MiddleMarker.SecondWidthMarker.TemplateColor = EvaluateMarkerTemplate(
                        line.MiddleMarker.SecondWidthMarker.Position, true);
                }
            }
        }

        /// <summary>
        /// Updates template sizes of all overlayed markers, clears sizes if conditions are not met.
        /// </summary>
        protected override void UpdateTemplateSize()
        {
            // Applies the same exclusions as RefreshTemplateEvalutions, so a marker only gets a
            // template size when it will also be evaluated.
            foreach (MarkerLine line in Overlay.Lines)
            {
                if (PrimitiveType != PrimitiveType.CaliperLine)
                {
                    if (!line.StartMarker.TemplateHidden)
                    {
                        line.StartMarker.TemplateSize = TemplateSize;
                    }
                    if (!line.EndMarker.TemplateHidden)
                    {
                        line.EndMarker.TemplateSize = TemplateSize;
                    }
                }

                if (line.DividingMarkers != null)
                {
                    foreach (NamedMarker divMarker in line.DividingMarkers)
                    {
                        // Setting Size.Empty hides the template on orphaned dividers; a divider
                        // that stops being orphaned gets the size back on the next call.
                        divMarker.TemplateSize = divMarker.MarkerColor != OrphanedColor ? TemplateSize : System.Drawing.Size.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Updates width template sizes of all overlayed markers, clears sizes if conditions are not met.
        /// </summary>
        protected override void UpdateWidthTemplateSize()
        {
        }

        /// <summary>
        /// Starts a new line on the first left click and ends entry on a later click. A new line
        /// begins with both points at the click, so a press and release in place leaves entry open
        /// and the next press finishes it.
        /// </summary>
        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (RefDataPx != null)
            {
                if (e.Button != MouseButtons.Left || !PrimitiveEntryActive)
                {
                    return;
                }

                // Screen coordinates become image coordinates first; ConvertMmToPxIfNeeded then
                // yields the pixel point stored in the reference data.
                PointF location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                DoublePoint locationPx = ConvertMmToPxIfNeeded(location);

                if (!RefDataPx.EnteringPrimitive)
                {
                    // The start and end points are equal, so the line has zero length until
                    // MouseMove drags its end point.
                    ReferencePrimitiveBase info =
                        ReferencePrimitiveBase.Create(PrimitiveType, new[] { locationPx, locationPx });
                    DeselectRestrictedValueTypesIfNeeded(info);
                    // Index of an existing scale caliper, or null if none exists.
                    int? csIdx = RefDataPx.GetScaleCaliperPrimitiveIndex();
                    // For any type other than a scale caliper this is always true. For a scale
                    // caliper it is true when no caliper exists yet or there are no primitives at
                    // all; otherwise the existing caliper at csIdx is replaced instead of adding a
                    // second one.
                    if (csIdx == null && info.Type == PrimitiveType.ScaleCaliperLine ||
                        (info.Type != PrimitiveType.ScaleCaliperLine ||
                            RefDataPx.GetPrimitivesCount() == 0))
                    {
                        // A scale caliper on an unlocked coordinate system is added here and
                        // tagged as a drag change, so the later release or move reports the scale
                        // change.
                        if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                        {
                            if (this as ScaleCaliperLinesOverlay != null)
                            {
                                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                                if (csOverlay.CoordinateSystem != null && !csOverlay.CoordinateSystem.PositionLocked)
                                {
                                    // A failed add leaves entry off and skips the generic add
                                    // below.
                                    if (!RefDataPx.AddPrimitive(info))
                                    {
                                        return;
                                    }
                                    RefDataPx.EnteringPrimitive = true;
                                    SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.ScaleCaliperDragChange);
                                    return;
                                }
                            }
                        }
                        {
                            // Reached for every other type, and also for a scale caliper whose
                            // coordinate system is locked or missing.
                            if (RefDataPx.AddPrimitive(info))
                            {
                                RefDataPx.EnteringPrimitive = true;
                                return;
                            }
                        }
                    }
                    else if (csIdx != null && RefDataPx.ReplacePrimitive(info, csIdx.Value))
                    {
                        // Replacing reuses the caliper's index, so there is still only one scale
                        // caliper while the user drags the new one.
                        RefDataPx.EnteringPrimitive = true;
                        if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                        {
                            if (this as ScaleCaliperLinesOverlay != null)
                            {
                                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                                if (csOverlay.CoordinateSystem != null && !csOverlay.CoordinateSystem.PositionLocked)
                                {
                                    SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.ScaleCaliperDragChange);
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Lines are entered one at a time and appended, so the last overlay line is
                    // the one being entered.
                    MarkerLine markerLine = Overlay.Lines.LastOrDefault();       // search in lines from last to first
                    // Finishing a scale caliper on an unlocked coordinate system reports the
                    // current measured length as the new scale distance.
                    if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                    {
                        if (this as ScaleCaliperLinesOverlay != null)
                        {
                            ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                            if (csOverlay.CoordinateSystem != null && !csOverlay.CoordinateSystem.PositionLocked)
                            {
                                // Finishing a caliper by click reports the measured SCL distance
                                // against the previous distance. The source is then reset to Undefined.
                                SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.DoubleClick);

                            // Single() throws unless exactly one SCL measurement unit exists, so
                            // the caliper's graph data must be current at this point.
                            PrimitiveGraphDataUnit csDistance = GraphDataMm.GetScaleCaliperGraphDataUnits(
                                "SCL", GraphDataValueType.Measurement).Single();
                                OnScaleChanged(
                                    csDistance.DataValue,
                                    csOverlay.CoordinateSystem.OldScaleCaliperDistanceMm,
                                    GetScaleFactorDistanceChangeSource());
                                SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.Undefined);
                            }
                        }
                    }
                    // A finishing click on the start marker removes the line being entered (index
                    // -1 is the last primitive), so a line can be cancelled by clicking its start
                    // point.
                    if (markerLine != null && markerLine.StartMarker.HitTest(location))
                    {
                        RefDataPx.RemovePrimitive(PrimitiveType, -1);      // user has clicked at start point; delete line
                    }
                        // Entry ends whether the line was kept or removed.
                        RefDataPx.EnteringPrimitive = false;
                }
            }
        }

        /// <summary>
        /// While a line is being entered, keeps its start point and moves its end point to the
        /// cursor.
        /// </summary>
        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (RefDataPx != null)
            {
                // Plain hovering with no line in entry does nothing.
                if (!PrimitiveEntryActive || !RefDataPx.EnteringPrimitive)
                {
                    return;
                }

                MarkerLine primitive = Overlay.Lines.LastOrDefault();      // search in lines from last to first
                PointF location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                DoublePoint locationPx = ConvertMmToPxIfNeeded(location);
                if (primitive != null)
                {
                    if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                    {
                        SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.ScaleCaliperDragChange);
                    }
                    // Index -1 addresses the last primitive; the start point is converted back
                    // from the marker so it stays where the first click put it.
                    RefDataPx.ChangeProbe(PrimitiveType, -1,
                        ConvertMmToPxIfNeeded(primitive.StartMarker.Position), locationPx, 1);  // end point moved
                }
            }
        }

        /// <summary>
        /// Ends entry on release unless the cursor is still on the start marker, which is the case
        /// after a click without dragging.
        /// </summary>
        private void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if(RefDataPx != null)
            {
            // Cleared on every release, so the next drag captures a fresh relative position in
            // Overlay_MarkerMoved.
            _draggedRelPos = null;
            // Only a left release during line entry can finish a line; other releases just clear
            // the drag state above.
            if (e.Button != MouseButtons.Left || !PrimitiveEntryActive || !RefDataPx.EnteringPrimitive)
            {
                return;
            }

            MarkerLine info = Overlay.Lines.LastOrDefault();       // search in lines from last to first
            PointF location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            // A release on the start marker keeps entry open, and the line is then finished or
            // cancelled by the next MouseDown.
            if (info != null && !info.StartMarker.HitTest(location))
            {
                // user is not at start point, stop editing
                if (PrimitiveType == PrimitiveType.ScaleCaliperLine &&
                    GetScaleFactorDistanceChangeSource() == ScaleFactorDistanceChangedSource.ScaleCaliperDragChange)
                {
                    // Reported only when this drag set the source to ScaleCaliperDragChange; the
                    // source is reset afterwards so the next event is not taken as part of this
                    // drag.
                    PrimitiveGraphDataUnit csDistance = GraphDataMm.GetScaleCaliperGraphDataUnits(
                        "SCL", GraphDataValueType.Measurement).Single();
                    OnScaleChanged(csDistance.DataValue, GetOldScaleCaliperDistanceMm(), GetScaleFactorDistanceChangeSource());
                    SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.Undefined);
                }
                // Entry ends here, so MouseMove stops moving the end point.
                RefDataPx.EnteringPrimitive = false;
            }
            }
        }

        /*
         * Overlay events        
         * 
         * */

        private void Overlay_LineSelected(object sender, LineSelectedEventArgs e)
        {
            // Null means no coordinate system is known; that is treated like unlocked, so editing
            // is blocked only by an explicit lock.
            bool? isPositionLocked = IsPositionLocked(); 
            if (isPositionLocked == null || !(bool)isPositionLocked) 
            {
                // Shift with a left click deletes the selected probe; without Shift a click goes
                // to the context menu or caliper branch below.
                if (e.Button == MouseButtons.Left && ManipulationEnabled && Control.ModifierKeys == Keys.Shift)
                {
                    RefDataPx.RemovePrimitive(PrimitiveType, e.LineId);     // delete probe
                    if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                    { 
                        // A deleted scale caliper leaves a distance of zero, and UpdateRenderables
                        // redraws before listeners hear of the removal.
                        SetScaleCaliperDistanceMm(0.0);
                        OnScaleCaliperRemoved();
                    }
                    /* dialog to discard unsaved changes is not needed because primitives are not deleted immediately, but by the client (e.g. insert frame video) */
                }
                else
                {
                    // A right click opens the context menu for the clicked line at the click
                    // location.
                    if (e.Button == MouseButtons.Right)
                    {
                        ShowUpdatedContextMenu(e.LineId, e.Location);
                    }

                    if (e.Button == MouseButtons.Left && PrimitiveType == PrimitiveType.ScaleCaliperLine) 
                    {
                        TrackedDataPxOrMm.GetRenderableScaleCaliperLines();
                    }
                }
            }
        }

        /// <summary>
        /// Applies a marker drag to the reference data, first trying a relative move that keeps the
        /// line length and falling back to an ordinary endpoint or whole-line change.
        /// </summary>
        private void Overlay_MarkerMoved(object sender, LineChangedEventArgs e)
        {
            bool? isPositionLocked = IsPositionLocked();
            if (isPositionLocked == null || isPositionLocked == false) 
            {
                // calculate relative distance to keep it constant for line with constant length while dragging
                if (_draggedRelPos == null)
                {
                    // DraggedRelativePosition is 0 at the start marker, 1 at the end marker, and
                    // between them for a grab on the line itself.
                    double refRelativePos = e.DraggedRelativePosition;
                    // For an inner grab in 2D on non-real tracked data, the ratio is recomputed in
                    // millimeters so the pixel-to-mm conversion does not skew it.
                    if (Is2D && !(TrackedDataPxOrMm is RealTrackedData) && refRelativePos > 0 && refRelativePos < 1)
                    {
                        DoublePoint start = e.StartMarkerPosition.HasValue
                            ? RefDataPx.PointConverter.ConvertPxToMm(e.StartMarkerPosition.Value)
                            : DoublePoint.Invalid;
                        DoublePoint end = e.EndMarkerPosition.HasValue
                            ? RefDataPx.PointConverter.ConvertPxToMm(e.EndMarkerPosition.Value)
                            : DoublePoint.Invalid;
                        DoublePoint loc = RefDataPx.PointConverter.ConvertPxToMm(e.Location);
                        // Example: start at (0,0) mm, end at (10,0) mm, grab at (4,0) mm gives 4 /
                        // 10 = 0.4.
                        refRelativePos = loc.DistanceTo(start) / start.DistanceTo(end);
                    }

                    // Kept for the rest of the drag, so later moves use the first ratio and not
                    // the shifting grab point.
                    _draggedRelPos = refRelativePos;
                }

                DoublePoint newLocation = ConvertMmToPxIfNeeded(e.Location);
                // In 3D the relative move is never tried; in 2D a refused relative move falls
                // through to the ordinary change below.
                if (!Is2D || !RefDataPx.LineProbeModifier.ChangeRelativelyIfAble(PrimitiveType, e.LineId, _draggedRelPos.Value, newLocation))
                {
                    _draggedRelPos = null;
                    int dragType;
                    // The values 0, 1 and -1 tell ChangeProbe whether the start marker, the end
                    // marker or the line as a whole was dragged.
                    if (Math.Abs(e.DraggedRelativePosition) < double.Epsilon)
                    {
                        dragType = 0;
                    }
                    else if (Math.Abs(e.DraggedRelativePosition - 1) < double.Epsilon)
                    {
                        dragType = 1;
                    }
                    else
                    {
                        dragType = -1;
                    }

                    // move non-ambivalent parts
                    DoublePoint startMarkerPosition = ConvertMmToPxIfNeeded(e.StartMarkerPosition);
                    DoublePoint endMarkerPosition = ConvertMmToPxIfNeeded(e.EndMarkerPosition);
                    // Tags the change so the report after the update credits a drag.
                    if (PrimitiveType == PrimitiveType.ScaleCaliperLine)
                    {
                        SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.ScaleCaliperDragChange);
                    }
                    // A whole-line drag with dividers moves the dividers too; otherwise the
                    // endpoints and width markers are applied, using dragType to decide what
                    // moved.
                    if (dragType == -1 && e.DividingMarkerPositions.Any())
                    {
                        RefDataPx.LineProbeModifier.ChangeWithDividers(PrimitiveType, e.LineId,
                            startMarkerPosition, endMarkerPosition, e.DividingMarkerPositions.Select(
                            item => ConvertMmToPxIfNeeded(item)).ToArray());
                    }
                    else
                    {
                        // Width marker positions are passed along so a width-tracked line keeps
                        // its width line when its endpoints change.
                        RefDataPx.ChangeProbe(
                            PrimitiveType, e.LineId, startMarkerPosition, endMarkerPosition,
                            ConvertMmToPxIfNeeded(e.FirstWidthMarkerPosition), ConvertMmToPxIfNeeded(e.SecondWidthMarkerPosition), dragType);
                    }
                    // The scale change is reported only while a scale caliper still exists.
                    // Afterwards the source is reset to Undefined, so a later move is not mistaken for
                    // this drag.
                    if (PrimitiveType == PrimitiveType.ScaleCaliperLine && RefDataPx.GetScaleCaliperLines().FirstOrDefault() != null)
                    {
                            // Reports the stored caliper distance against the stored old distance;
                            // on a non-caliper overlay these helpers return 0 and Undefined.
                            OnScaleChanged(GetScaleCaliperDistanceMm(), GetOldScaleCaliperDistanceMm(), GetScaleFactorDistanceChangeSource());

                        SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource.Undefined);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the curent coordinate system is locked, false if it is not locked and null if it is not existing.
        /// </summary>
        private bool? IsPositionLocked()
        {
            // The three overlay subclasses are checked in order, and the first with a coordinate
            // system decides the result.
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                if (csOverlay.CoordinateSystem != null)
                {
                    return csOverlay.CoordinateSystem.PositionLocked;
                }
            }
            if (this as CaliperLinesOverlay != null)
            {
                CaliperLinesOverlay caliperOverlay = this as CaliperLinesOverlay;
                if (caliperOverlay.CoordinateSystem != null)
                {
                    return caliperOverlay.CoordinateSystem.PositionLocked;
                }
            }
            if (this as LineProbesOverlay != null)
            {
                LineProbesOverlay lineProbesOverlay = this as LineProbesOverlay;
                if (lineProbesOverlay.CoordinateSystem != null)
                {
                    return lineProbesOverlay.CoordinateSystem.PositionLocked;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing unless this is a ScaleCaliperLinesOverlay with a coordinate system, so
        /// callers may invoke it for any overlay type.
        /// </summary>
        private void SetScaleFactorDistanceChangeSource(ScaleFactorDistanceChangedSource source)
        {
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                if (csOverlay.CoordinateSystem != null)
                {
                    csOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource = source;
                }
            }
        }

        /// <summary>
        /// Returns Undefined when there is no scale caliper coordinate system, which makes the drag
        /// check in MouseUp fail.
        /// </summary>
        private ScaleFactorDistanceChangedSource GetScaleFactorDistanceChangeSource()
        {
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                if (csOverlay.CoordinateSystem != null)
                {
                    return csOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource;
                }
            }
            return ScaleFactorDistanceChangedSource.Undefined;
        }

        /// <summary>
        /// Yields 0 without a scale caliper coordinate system.
        /// </summary>
        private double GetScaleCaliperDistanceMm()
        {
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                if (csOverlay.CoordinateSystem != null)
                {
                    return csOverlay.CoordinateSystem.ScaleCaliperDistanceMm;
                }
            }
            return 0;
        }

        private double GetOldScaleCaliperDistanceMm()
        {
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = this as ScaleCaliperLinesOverlay;
                if (csOverlay.CoordinateSystem != null)
                {
                    return csOverlay.CoordinateSystem.OldScaleCaliperDistanceMm;
                }
            }
            return 0;
        }

        /// <summary>
        /// Also redraws the overlay's renderables, so a new distance shows at once.
        /// </summary>
        private void SetScaleCaliperDistanceMm(double distance)
        {
            if (this as ScaleCaliperLinesOverlay != null)
            {
                ScaleCaliperLinesOverlay csOverlay = (ScaleCaliperLinesOverlay)this;
                if (csOverlay.CoordinateSystem != null)
                {
                    csOverlay.CoordinateSystem.ScaleCaliperDistanceMm = distance;
                    // Redrawing happens only when a coordinate system exists; otherwise the call
                    // changes nothing.
                    csOverlay.UpdateRenderables();
                }
            }
        }

        /// <summary>
        /// A dividing marker drag updates just that divider through the polyline modifier; the
        /// other markers stay where they are.
        /// </summary>
        private void Overlay_DividingMarkerMoved(object sender, DividingMarkerChangedEventArgs e)
        {
            RefDataPx.PolylineProbeModifier.ChangeDivider(e.LineId, e.MarkerId, ConvertMmToPxIfNeeded(e.MarkerPosition));
        }

        /// <summary>
        /// Updates lines with given primitive infos.
        /// </summary>
        /// <param name="lineInfo">Primitive info describing the lines.</param>
        /// <param name="lines">Lines to be updated.</param>
        protected void UpdateLines(IReadOnlyList<ReferencePrimitiveBase> lineInfo, ILine[] lines)
        {
            // A null array leaves the overlay unchanged, and surplus lines are not trimmed either.
            if (lines == null)
            {
                return;
            }
            // Must run before the loop so new lines and markers get the per-type colors.
            SwitchColors();
            for (int i = 0; i < lines.Length; i++)
            {
                // lineInfo and lines are parallel by index, so lineInfo needs at least
                // lines.Length entries.
                ReferencePrimitiveBase info = lineInfo[i];
                ILine line = lines[i];
                // Checked before AddOrModify, which grows the collection when i equals its count.
                bool lineAdded = i >= Overlay.Lines.Count;
                // Overlay lines are reused by index, so the line color is set only on new lines
                // and other marker state carries over from earlier updates.
                MarkerLine markerLine = Overlay.Lines.AddOrModify(i);
                if (lineAdded)
                {
                    markerLine.LineColor = _lineColor;
                }
                IEstimated estimated = line as IEstimated;
                // Found state only matters for 3D estimated lines with manipulation enabled; in
                // every other case all points count as found.
                bool disregardNotFoundState = Is2D || !ManipulationEnabled || estimated == null;
                // Estimates use index 0 for the start point, 1 for the end point and 2 + i for
                // divider i.
                bool startPointFound = disregardNotFoundState ||
                                       (estimated.Estimates[0] != null && estimated.Estimates[0].Value.IsValid);
                bool endPointFound = disregardNotFoundState ||
                                     (estimated.Estimates[1] != null && estimated.Estimates[1].Value.IsValid);
                ISingleWidthLine widthTrackable = line as ISingleWidthLine;
                IDividedLine dividedLine = line as IDividedLine;

                // The name goes in the middle of a plain valid line; divided or width-tracked
                // lines put it on the start marker, where it does not clash with segment labels or
                // width markers.
                bool includeMiddleLabel = line.Line.IsValid && dividedLine == null &&
                                          (widthTrackable == null || !widthTrackable.IsWidthTracked);
                markerLine.MiddleLabel = includeMiddleLabel ? info.Name : string.Empty;
                markerLine.StartMarker.Name = !includeMiddleLabel ? info.Name : string.Empty;
                markerLine.StartMarker.Position = line.Line.StartPoint;
                markerLine.StartMarker.IsEnabled = line.Line.StartPoint.IsValid && !info.IsHidden;
                // When the start point is invalid and no divider is valid, the name moves to the
                // end marker so the probe still shows a label.
                markerLine.EndMarker.Name = !line.Line.StartPoint.IsValid &&
                                            (dividedLine == null ||
                                             dividedLine.Dividers.All(item => !item.IsValid))
                    ? info.Name
                    : string.Empty;
                markerLine.EndMarker.Position = line.Line.EndPoint;
                markerLine.EndMarker.IsEnabled = line.Line.EndPoint.IsValid && !info.IsHidden;
                // Crack probes get an arrowhead only once their start point exists.
                markerLine.EndsWithArrow = info is ICrackInfo && line.Line.StartPoint.IsValid;

                // Normal coloring applies while editing or when the whole line is valid; otherwise
                // the line is incomplete and shown as orphaned.
                if (ManipulationEnabled || line.Line.IsValid)
                {
                    IFixableLine fixable = info as IFixableLine;
                    if (fixable != null)
                    {
                        // Fixed points hide their templates and use gray colors, with darker gray
                        // when found and lighter gray when not.
                        markerLine.StartMarker.TemplateHidden = fixable.IsStartPointFixed;
                        markerLine.EndMarker.TemplateHidden = fixable.IsEndPointFixed;
                        if (fixable.IsStartPointFixed)
                        {
                            markerLine.StartMarker.MarkerColor = (startPointFound ? FoundFixedColor : NotFoundFixedColor);
                        }
                        else
                        {
                            markerLine.StartMarker.MarkerColor = (startPointFound ? _markerColor : NotFoundColor);
                        }
                        if (fixable.IsEndPointFixed)
                        {
                            markerLine.EndMarker.MarkerColor = (endPointFound ? FoundFixedColor : NotFoundFixedColor);
                        }
                        else
                        {
                            markerLine.EndMarker.MarkerColor = (endPointFound ? _markerColor : NotFoundColor);
                        }
                    }
                    else
                    {
                        markerLine.StartMarker.MarkerColor = (startPointFound ? _markerColor : NotFoundColor);
                        markerLine.EndMarker.MarkerColor = (endPointFound ? _markerColor : NotFoundColor);
                    }
                }
                else
                {
                    // Only one marker is recolored, the start marker if valid and else the end
                    // marker; an invalid marker keeps its previous color.
                    if (line.Line.StartPoint.IsValid)
                    {
                        markerLine.StartMarker.MarkerColor = OrphanedColor;
                    }
                    else if (line.Line.EndPoint.IsValid)
                    {
                        markerLine.EndMarker.MarkerColor = OrphanedColor;
                    }
                }

                // Width handling runs before the divider update, and the divider helper returns
                // early for lines without dividers.
                UpdateAsWidthTrackable(markerLine, widthTrackable, i);

                // Looked up by primitive name; the divider helper and the end marker info each
                // pick their entries from this array.
                PrimitiveGraphDataUnit[] lengthUnits = GraphDataMm.GetPrimitiveGraphDataUnits(
                    info.Name, GraphDataValueType.Measurement);
                UpdateAsDividedLine(
                    markerLine, info, dividedLine, lengthUnits, line.Line.StartPoint.IsValid, disregardNotFoundState);

                // The segment count passed here is the one just set by UpdateAsDividedLine.
                markerLine.StartMarker.Info = GetStartMarkerInfo(info, line, markerLine.LineSegments.Length, startPointFound);
                // Scale calipers keep whatever end marker info they already had.
                if (info.Type != PrimitiveType.ScaleCaliperLine)
                {
                    markerLine.EndMarker.Info = GetEndMarkerInfo(info, line, lengthUnits, endPointFound);
                }
            }
            // Removes overlay lines beyond the current count, so deleted primitives also disappear
            // from the canvas.
            Overlay.Lines.TrimExcess(lines.Length);
        }

        /// <summary>
        /// Shows width markers for a width-trackable line and, when no width line exists yet during
        /// editing, creates one and writes it back to the reference data.
        /// </summary>
        private void UpdateAsWidthTrackable(
            MarkerLine markerLine, ISingleWidthLine widthTrackable, int probeIndex)
        {
            if (widthTrackable == null)
            {
                return;
            }

            // Width tracking is 2D only; a line counts as tracked when flagged or when it already
            // has a valid width line.
            bool isWidthTracked = (widthTrackable.IsWidthTracked || widthTrackable.WidthLine.IsValid) && Is2D;
            markerLine.IsWidthTrackingEnabled = isWidthTracked;
            markerLine.MiddleMarker.MainMarker.IsEnabled = ManipulationEnabled;

            if (!isWidthTracked)
            {
                return;
            }

            // A stored width line wins over the markers' own positions.
            DoubleLine widthLine = widthTrackable.WidthLine;
            if (widthLine.IsValid)
            {
                markerLine.ForceWidthPoints(widthLine.StartPoint, widthLine.EndPoint);
            }
            else if (ManipulationEnabled)
            {
                // Zero distances on both sides mean the markers were never placed, so they are
                // seeded from the screen-pixel offset.
                if (Math.Abs(markerLine.MiddleMarker.FirstWidthMarkerDistance) < float.Epsilon &&
                    Math.Abs(markerLine.MiddleMarker.SecondWidthMarkerDistance) < float.Epsilon)
                {
                    // Example: if screen (0,0) maps to image x 100 and screen (30,30) maps to x
                    // 115, both markers are placed 15 image units from the middle marker.
                    PointF markerLocation = GLCanvas.ConvertScreenToImagePoint(0, 0);
                    PointF secondMarkerLocation = GLCanvas.ConvertScreenToImagePoint(
                        InitialWidthPointsDistance, InitialWidthPointsDistance);
                    // Equal points would give a zero distance, so seeding is skipped and retried
                    // on the next update.
                    if (markerLocation == secondMarkerLocation) return;
                    float distx = Math.Abs(secondMarkerLocation.X - markerLocation.X);
                    markerLine.MiddleMarker.FirstWidthMarkerDistance = distx;
                    markerLine.MiddleMarker.SecondWidthMarkerDistance = distx;
                    markerLine.RepositionWidthMarkers();

                    // Writes the seeded positions back so the reference data gets a width line and
                    // later updates take the stored-line branch.
                    RefDataPx.ChangeProbeWidthLine(PrimitiveType, probeIndex,
                        markerLine.MiddleMarker.FirstWidthMarker.Position, markerLine.MiddleMarker.SecondWidthMarker.Position);
                }
                else
                {
                    markerLine.RepositionWidthMarkers();

                    RefDataPx.ChangeProbeWidthLine(PrimitiveType, probeIndex,
                        markerLine.MiddleMarker.FirstWidthMarker.Position, markerLine.MiddleMarker.SecondWidthMarker.Position);
                }
            }
            else
            {
                // Without a stored width line and without editing there is nothing to show, so
                // width markers stay hidden.
                markerLine.IsWidthTrackingEnabled = false;
            }
        }

        /// <summary>
        /// Syncs dividing markers, gauge segments, segment labels and divider info with a divided
        /// line; non-divided lines return at once.
        /// </summary>
        private void UpdateAsDividedLine(
            MarkerLine markerLine, ReferencePrimitiveBase info, IDividedLine dividedLine, PrimitiveGraphDataUnit[] lengthUnits, 
            bool startPointIsValid, bool disregardNotFoundState)
        {
            if (dividedLine == null)
            {
                return;
            }
            IReferenceChain referenceChain = info as IReferenceChain;
            IReferencePolyline referencePolyline = info as IReferencePolyline;
            IMultiGaugeLine multiGaugeLine = dividedLine as IMultiGaugeLine;
            IEstimated estimated = dividedLine as IEstimated;
            // Gauges exist only for reference chains on multi-gauge lines; extended gauges use
            // twice the span and only when the chain measured them.
            DoubleLine[] gauges = referenceChain != null && multiGaugeLine != null
                ? multiGaugeLine.GetGauges(referenceChain.GaugeSpan)
                : null;
            DoubleLine[] extendedGauges = referenceChain != null && multiGaugeLine != null && referenceChain.ExtendedGaugeMeasured
                ? multiGaugeLine.GetGauges(referenceChain.GaugeSpan * 2)
                : null;
            // The marker line is re-divided only when the number of dividers or gauges no longer
            // matches, so unchanged lines keep their segments.
            if (dividedLine.Dividers.Length != markerLine.DividingMarkers.Length || 
                (gauges != null && gauges.Length != markerLine.LineSegments.Length))
            {
                if (referenceChain != null)
                {
                    markerLine.DivideLine(dividedLine.Dividers.Length, referenceChain.GaugeSpan);
                }
                else
                {
                    markerLine.DivideLine(dividedLine.Dividers.Length);
                }
            }

            // Extra segments for extended gauges are rebuilt only when their count differs.
            if (extendedGauges != null && extendedGauges.Length != markerLine.ExtraLineSegments.Length)
            {
                markerLine.CreateExtraSegments(referenceChain.GaugeSpan * 2);
            }

            // add length information to each segment
            PrimitiveGraphDataUnit[] allLengthUnits = lengthUnits.Where(
                item => ((PrimitiveGraphDataSeriesIdentifier)item.SeriesIdentifier).SelectorType == GraphDataSelectorType.StrainPoint).ToArray();
           
            // Only the first valid divider can carry the probe name, for lines whose start point
            // is invalid.
            int validIndex = dividedLine.Dividers.IndexOfFirst(item => item.IsValid);
            int observedGaugeId = -1;
            int observedExtendedGaugeId = -1;
            // The observed ids stay -1 when no gauge is selected, and no divider index can equal
            // -1.
            if (referenceChain != null && multiGaugeLine != null)
            {
                if (multiGaugeLine.SelectedGaugeId >= 0)
                {
                    // Shifts the gauge id by the span to find the divider that carries gauge info;
                    // for example, gauge 1 with span 2 marks divider 3.
                    observedGaugeId = multiGaugeLine.SelectedGaugeId + referenceChain.GaugeSpan;
                }
                if (multiGaugeLine.SelectedExtendedGaugeId >= 0)
                {
                    observedExtendedGaugeId = multiGaugeLine.SelectedExtendedGaugeId + referenceChain.GaugeSpan * 2;
                }
            }
            for (int i = 0; i < markerLine.DividingMarkers.Length; i++)
            {
                NamedMarker divMarker = markerLine.DividingMarkers[i];
                DoublePoint divider = dividedLine.Dividers[i];
                // A divider with no estimate entry (Count at most 2 + i) counts as found, as does
                // one with a valid estimate.
                bool isFound = disregardNotFoundState || estimated.Estimates.Count <= 2 + i ||
                               (estimated.Estimates[2 + i] != null && estimated.Estimates[2 + i].Value.IsValid);
                // True when gauges exist and no valid gauge starts or ends at this divider; with
                // no gauges it is false.
                bool estimatesShared = gauges != null && gauges.All(
                    gauge => !gauge.IsValid || (gauge.StartPoint != divider && gauge.EndPoint != divider));
                    // this helps to find plastic strain points
                UpdateDividingMarker(
                    divMarker, divider, referenceChain, multiGaugeLine, allLengthUnits, info.Name,
                    startPointIsValid, isFound, info.IsHidden,
                    estimatesShared, i == validIndex, i == observedGaugeId, i == observedExtendedGaugeId, info.IsDecorator);
            }

            // Segment labels come from GenerateLabelFromId(j) only for polylines with independent
            // segments; every other line gets null and shows no segment labels.
            for (int j = 0; j < markerLine.LineSegments.Length; j++)
            {
                MarkerLine segment = markerLine.LineSegments[j];
                // define properties for segments (only for reference polyline and divided lines)
                string number = StringExtensions.GenerateLabelFromId(j);
                segment.MiddleLabel = referencePolyline != null && referencePolyline.AreSegmentsIndependent
                    ? number
                    : null;
            }
            // Gauge highlighting runs after divisions and extra segments are built, so segment
            // indices match gauge ids.
            UpdateAsMultiGaugeLine(markerLine, multiGaugeLine);

            // Dividers are free to edit for free-edit polylines, for 3D decorators with divider
            // estimates, and whenever manipulation is off.
            bool editDividingMarkers = (referencePolyline != null && referencePolyline.FreeEdit) 
                || (info.IsDecorator && !Is2D && estimated != null && estimated.Estimates.Count > 2) 
                || !ManipulationEnabled;
            markerLine.EditDividingMarkers = editDividingMarkers;
        }

        /// <summary>
        /// Sets one dividing marker's name, position, enabled state, color and info text from the
        /// divider point and the flags computed by UpdateAsDividedLine.
        /// </summary>
        private void UpdateDividingMarker(
            NamedMarker divMarker, DoublePoint divider, IReferenceChain referenceChain, IMultiGaugeLine multiGaugeLine,
            PrimitiveGraphDataUnit[] gaugeLengthUnits, string name, bool startPointIsValid,
            bool isFound, bool isHidden, bool isOrphaned,
            bool isFirstValidDivider, bool isGaugeMarker, bool isExtendedGaugeMarker, bool estimatesShared)
        {
            // The non-short-circuit & gives the same result as && here, since both operands are
            // plain booleans.
            divMarker.Name = !startPointIsValid & isFirstValidDivider ? name : string.Empty;
            divMarker.Position = divider.ToPointF();
            divMarker.IsEnabled = divider.IsValid && !isHidden;
            // The isOrphaned parameter overrides found state and picks OrphanedColor, which
            // template refresh then skips.
            divMarker.MarkerColor = isOrphaned ? OrphanedColor : (isFound ? _markerColor : NotFoundColor);

            // Cleared first so a divider that stops being a gauge marker loses its old text.
            divMarker.Info = string.Empty;
            if (referenceChain != null && multiGaugeLine != null)    // (multi)gauge point
            {
                // While editing, gauge markers show the original gauge length; otherwise they show
                // measured lengths.
                if (ManipulationEnabled)
                {
                    // Example: OriginalGaugeLength 12.5 gives "L0=12.500 mm", and with the
                    // extended marker too, "L0=12.500 mm; L0'=2*L0=25.000 mm".
                    divMarker.Info = 
                        isGaugeMarker ? string.Format("L0={0:0.000} mm", referenceChain.OriginalGaugeLength) : string.Empty;
                    divMarker.Info += isGaugeMarker & isExtendedGaugeMarker ? "; " : string.Empty;
                    divMarker.Info += isExtendedGaugeMarker ? string.Format("L0'=2*L0={0:0.000} mm", referenceChain.OriginalGaugeLength * 2) : string.Empty;
                }
                else
                {
                    // Index 0 holds the gauge length and index 1 the extended gauge length; a
                    // missing unit or value leaves that part empty.
                    bool gaugeLengthAvailable = isGaugeMarker && gaugeLengthUnits.Length >= 1 && gaugeLengthUnits[0].DataValue != null;
                    bool extendedGaugeLengthAvailable = isExtendedGaugeMarker && gaugeLengthUnits.Length >= 2 && gaugeLengthUnits[1].DataValue != null;

                    divMarker.Info = gaugeLengthAvailable
                        ? string.Format("L={0:0.000} mm", gaugeLengthUnits[0].DataValue.Value) : string.Empty;
                    divMarker.Info +=  gaugeLengthAvailable & extendedGaugeLengthAvailable ? "; " : string.Empty;
                    divMarker.Info += extendedGaugeLengthAvailable
                        ? string.Format("L'={0:0.000} mm", gaugeLengthUnits[1].DataValue.Value) : string.Empty;
                }
            }
            else if (!Is2D && ManipulationEnabled && estimatesShared)
            {
                // In 3D editing this marks a divider flagged by the estimatesShared parameter with
                // "~".
                divMarker.Info = "~";
            }
            else if (!isFound)
            {
                // An unfound divider on a line without gauges gets "??", the same marker used for
                // unfound endpoints.
                divMarker.Info = "??";
            }
        }

        /// <summary>
        /// Colors the selected gauge segment and emphasizes the selected extended gauge; other
        /// segments go back to default color and width.
        /// </summary>
        private static void UpdateAsMultiGaugeLine(MarkerLine markerLine, IMultiGaugeLine multiGaugeLine)
        {
            if (multiGaugeLine == null)
            {
                return;
            }

            // highlight longest gauge
            DoubleLine line = multiGaugeLine.Line;
            bool startPointIsValid = multiGaugeLine.Dividers.First().IsValid;
            bool endPointIsValid = multiGaugeLine.Dividers.Last().IsValid;
            // Segment index i is compared directly with SelectedGaugeId, so segments and gauges
            // must be built in the same order.
            for (int i = 0; i < markerLine.LineSegments.Length; i++)
            {
                markerLine.LineSegments[i].LineColor = i == multiGaugeLine.SelectedGaugeId
                    ? LongestLineSegmentColor
                    : MarkerLine.DefaultLineColor;
            }
            // The selected extended segment is drawn at three times the default width so it stands
            // out from the normal segments it overlaps.
            for (int i = 0; i < markerLine.ExtraLineSegments.Length; i++)
            {
                MarkerLine segment = markerLine.ExtraLineSegments[i];
                segment.LineColor = i == multiGaugeLine.SelectedExtendedGaugeId
                    ? LongestExtendedLineSegmentColor
                    : MarkerLine.DefaultLineColor;
                segment.LineWidth = i == multiGaugeLine.SelectedExtendedGaugeId
                    ? MarkerLine.DefaultLineWidth * 3f
                    : MarkerLine.DefaultLineWidth;
            }
        }

        /// <summary>
        /// Builds the start marker text: a divider and segment summary for 2D or non-estimated
        /// lines, otherwise estimation flags.
        /// </summary>
        private string GetStartMarkerInfo(
            ReferencePrimitiveBase info, ILine line, int numSegments, bool startPointFound)
        {
            // Without manipulation, start markers get no info text.
            if (!ManipulationEnabled)
            {
                return string.Empty;
            }

            // For lines without estimates, the summary is shown only when the line is divided.
            if (Is2D || !(line is IEstimated))
            {
                IDividedLine dividedLine = line as IDividedLine;
                if (dividedLine == null)
                {
                    return string.Empty;
                }

                // Example: 5 dividers on a reference chain with 6 segments gives 5 and 6 each
                // followed by their resource strings, joined by a comma.
                string st = dividedLine.Dividers.Length + " " + UIBaseResources.dividersStr;
                if (info is IReferenceChain || info is IReferencePolyline)
                {
                    st += ", " + numSegments + " " + UIBaseResources.segmentsStr;
                }
                return st;
            }

            // Decorators show "~" whether or not the start point was found.
            if (info.IsDecorator)
            {
                return "~";
            }

            return startPointFound ? string.Empty : "??";
        }

        /// <summary>
        /// Builds the end marker text: a length for 2D or non-estimated lines, otherwise estimation
        /// flags like those of the start marker.
        /// </summary>
        private string GetEndMarkerInfo(
            ReferencePrimitiveBase info, ILine line, PrimitiveGraphDataUnit[] lengthUnits, bool endPointFound)
        {
            if (!ManipulationEnabled)
            {
                return string.Empty;
            }

            if (Is2D || !(line is IEstimated))
            {
                // Multi-gauge lines show lengths on their dividers, so the end marker stays empty.
                if (line is IMultiGaugeLine)
                {
                    return string.Empty;
                }

                // get length unit. for multi-gauge chains this will be set to OL; for reference polylines this will be set to L0.
                PrimitiveGraphDataUnit lengthUnit = lengthUnits.SingleOrDefault(
                        item => ((PrimitiveGraphDataSeriesIdentifier)item.SeriesIdentifier).SelectorType == GraphDataSelectorType.Measured)
                    ?? lengthUnits.FirstOrDefault();

                // The value may be missing, in which case no length text is produced and the
                // method returns an empty string.
                double? lengthValue = lengthUnit?.DataValue;

                // Plain lines show "|name|=length mm"; for example, name A with length 12.3 gives
                // |A|= followed by the UI-formatted 12.3 and " mm".
                if (lengthValue != null && !(info is IReferencePolyline))
                {
                    // for normal reference chains
                    return string.Concat("|", info.Name, "|=", lengthValue.Value.ToStringInUi(), " mm");
                }

                // Reference polylines show the length as L0, their original length.
                if (lengthValue != null && info is IReferencePolyline)
                {
                    return string.Concat("L0=", lengthValue.Value.ToStringInUi(), " mm");
                }
            }
            else
            {
                // For 3D estimated lines, decorator and unfound checks match GetStartMarkerInfo.
                if (info.IsDecorator)
                {
                    return "~";
                }

                if (!endPointFound)
                {
                    return "??";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds alignment types to ContextMenu if ticket based tracked data are shown.
        /// </summary>
        /// <param name="actionTypes">Current ContextMenuActionType selection. If valid, it will be expanded. </param>
        /// <param name="line">Coordinates of the line to which will be aligned. Coordinates should be in px => in possible scale factor impact.</param>
        /// <returns>Predefined ContextMenuActionType.</returns>
        protected ContextMenuActionType CheckAlignmentTypes(ContextMenuActionType actionTypes, DoubleLine line)
        {
            // Alignment entries are 2D only; in 3D the incoming flags are returned unchanged.
            if (!Is2D) 
            { 
                return actionTypes;
            }
            // Real tracked data is already in millimeters; otherwise pixel coordinates are
            // converted so the axis checks run in millimeters.
            if (!(TrackedDataPxOrMm is RealTrackedData))
            {
                IPxToMmPointConverter converter = RefDataPx.PointConverter;
                DoublePoint start = converter.ConvertPxToMm(line.StartPoint);
                DoublePoint end = converter.ConvertPxToMm(line.EndPoint);
                line = new DoubleLine(start, end);
            }
            
            // Equal X means a vertical line, offered for alignment with Y; a zero-length line
            // passes both checks and gets both flags.
            if (Math.Abs(line.StartPoint.X - line.EndPoint.X) < double.Epsilon)
            {
                actionTypes |= ContextMenuActionType.AlignWithY;
            }
            // Equal Y means a horizontal line; flags are OR-ed, so entries the caller already set
            // are kept.
            if (Math.Abs(line.StartPoint.Y - line.EndPoint.Y) < double.Epsilon)
            {
                actionTypes |= ContextMenuActionType.AlignWithX;
            }
            return actionTypes;
        }
    }
}
