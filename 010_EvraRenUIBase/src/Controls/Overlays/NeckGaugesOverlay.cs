/*
 * Draws neck gauges on a 2D OpenGL canvas as rectangles with a dividing line and width-line
 * markers, plus an extra rectangle for each gauge whose jaws detection is on, and sends user edits
 * back to the reference data. UpdateRenderables rebuilds the overlay from the reference gauges in
 * RefDataPx and the tracked renderable gauges, in that index order. Rectangle ids 0..N-1 stand for
 * the N gauges, and ids from N upward are jaws rectangles. JawsRectagleId2ProbeId is rebuilt on
 * each update and shared with the event handlers, which use it to route jaws edits to their owning
 * gauge. A left click while primitive entry is active adds a new vertical gauge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;
using static EvraRen.Domain.DataTypes.Primitives.ReferencePrimitiveBase;

namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    /// Adds the jaws rectangles and their id mapping to the base primitives overlay, and sets up
    /// the context menu, templates and editing for neck gauges.
    /// </summary>
    public class NeckGaugesOverlay : PrimitivesOverlayBase<RectanglesOverlay>
    {
        /// <summary>
        /// Color for a dividing-line endpoint that the gauge marks as fixed.
        /// </summary>
        private static readonly Color FixedColor = Color.Gray;
        /// <summary>
        /// Color for width lines and jaws lines that the reference data marks invalid.
        /// </summary>
        private static readonly Color InvalidWidthLineColor = Color.Red;
        /// <summary>
        /// Color for the selected width line, shown only when manipulation is disabled.
        /// </summary>
        private static readonly Color ShortestWidthLineColor = Color.GreenYellow;

        /// <summary>
        /// Length of a newly placed gauge in screen pixels, converted to image units in
        /// GlCanvas_MouseDown.
        /// </summary>
        private const int NeckGaugesInitialLenght = 120;
        /// <summary>
        /// Maps each jaws rectangle id (N and above) to the gauge index it belongs to. It is
        /// cleared and refilled in UpdateRenderables, so it is only valid for the current rectangle
        /// layout.
        /// </summary>
        private Dictionary<int, int> JawsRectagleId2ProbeId = new();

        /// <summary>
        /// Subscribes to the canvas click and the overlay's edit events once, for the life of the
        /// overlay.
        /// </summary>
        public NeckGaugesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, Domain.DataTypes.Primitives.PrimitiveType.NeckGauge)
        {
            glCanvas.MouseDown += GlCanvas_MouseDown;
            Overlay.RectangleSelected += Overlay_RectangleSelected;
            Overlay.RectangleMoved += Overlay_RectangleMoved;
            Overlay.RectangleExpanded += Overlay_RectangleExpanded;
            Overlay.WidthMarkerMoved += Overlay_WidthMarkerMoved;
        }

        /// <summary>
        /// Value boxes the 2D context menu can show; ShowUpdatedContextMenu fills in their text.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.Length |
                                                                           ContextMenuValueType.CrossSections |
                                                                           ContextMenuValueType.EnforcedWidth |
                                                                           ContextMenuValueType.CrossSectionArea;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        /// <summary>
        /// Actions the 2D context menu can offer. The checked state of the toggle actions comes
        /// from the gauge flags in ShowUpdatedContextMenu.
        /// </summary>
        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.CrossSectionAreaCalculator |
                                                                             ContextMenuActionType.StartPointFixed |
                                                                             ContextMenuActionType.EndPointFixed |
                                                                             ContextMenuActionType.WidthEqualized |
                                                                             ContextMenuActionType.SectionsIndependent |
                                                                             ContextMenuActionType.AnchorPointsEnabled |
                                                                             ContextMenuActionType.ConvertToLine |
                                                                             ContextMenuActionType.Rotate |
                                                                             ContextMenuActionType.Hide |
                                                                             ContextMenuActionType.Delete |
                                                                             ContextMenuActionType.DetectJaws;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        /// <summary>
        /// The second argument is passed as false for this overlay.
        /// </summary>
        protected override RectanglesOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new RectanglesOverlay(glCanvas, false);
        }


        /// <summary>
        /// Recolors the position templates of the dividing-line endpoints and of the anchor markers
        /// whose main marker is enabled. It returns early when manipulation is off or no template
        /// size is set.
        /// </summary>
        public override void RefreshTemplateEvalutions()
        {
            if (!ManipulationEnabled || TemplateSize.IsEmpty)
            {
                return;
            }

            foreach (var rect in Overlay.Rectangles)
            {
                // Endpoints with TemplateHidden, which UpdateRenderables sets for fixed or invalid
                // endpoints, keep their last color.
                if (!rect.DividingLine.StartMarker.TemplateHidden)
                {
                    rect.DividingLine.StartMarker.TemplateColor = EvaluateMarkerTemplate(rect.DividingLine.StartMarker.Position, false);
                }
                if (!rect.DividingLine.EndMarker.TemplateHidden)
                {
                    rect.DividingLine.EndMarker.TemplateColor = EvaluateMarkerTemplate(rect.DividingLine.EndMarker.Position, false);
                }
                foreach (var marker in rect.AnchorMarkers.Where(item => item.MainMarker.IsEnabled))
                {
                    marker.TemplateColor = EvaluateMarkerTemplate(marker.MainMarker.Position, false);
                }
            }
        }

        /// <summary>
        /// Recolors the width templates of both ends of every width line. The true flag selects
        /// width-template evaluation, unlike the false used for position templates.
        /// </summary>
        public override void RefreshWidthTemplateEvalutions()
        {
            if (!ManipulationEnabled || WidthTemplateSize.IsEmpty)
            {
                return;
            }

            foreach (var rect in Overlay.Rectangles)
            {
                foreach (var marker in rect.AnchorMarkers)
                {
                    marker.FirstWidthMarker.TemplateColor = EvaluateMarkerTemplate(marker.FirstWidthMarker.Position, true);
                    marker.SecondWidthMarker.TemplateColor = EvaluateMarkerTemplate(marker.SecondWidthMarker.Position, true);
                }

            }
        }

        /// <summary>
        /// Gives the current template size to visible dividing-line endpoints and to every anchor
        /// marker, whether or not its main marker is enabled.
        /// </summary>
        protected override void UpdateTemplateSize()
        {
            foreach (var rect in Overlay.Rectangles)
            {
                if (!rect.DividingLine.StartMarker.TemplateHidden)
                {
                    rect.DividingLine.StartMarker.TemplateSize = TemplateSize;
                }
                if (!rect.DividingLine.EndMarker.TemplateHidden)
                {
                    rect.DividingLine.EndMarker.TemplateSize = TemplateSize;
                }
                rect.AnchorMarkers.ForEach(item => item.TemplateSize = TemplateSize);
            }
        }

        /// <summary>
        /// Gives the width template size to both width-line endpoints of each anchor marker.
        /// </summary>
        protected override void UpdateWidthTemplateSize()
        {
            foreach (var rect in Overlay.Rectangles)
            {
                foreach (var marker in rect.AnchorMarkers)
                {
                    marker.FirstWidthMarker.TemplateSize = WidthTemplateSize;
                    marker.SecondWidthMarker.TemplateSize = WidthTemplateSize;
                }
            }
        }

        /// <summary>
        /// Syncs the overlay with the data in two passes. The first pass writes gauge rectangles at
        /// ids 0..N-1. The second pass appends jaws rectangles after them and records their owners.
        /// TrimExcess then drops rectangles left over from a previous layout.
        /// </summary>
        public override void UpdateRenderables()
        {
            // gaugeInfos is indexed with the same r as gauges, so the reference list must line up
            // with the tracked list entry for entry.
            var gaugeInfos = RefDataPx.GetNeckGauges();
            var gauges = TrackedDataPxOrMm?.GetRenderableNeckGauges();
            // With no tracked data nothing is updated, and the overlay keeps its previous
            // rectangles.
            if (gauges == null)
            {
                return;
            }

            for (int r = 0; r < gauges.Length; r++)
            {
                var gaugeInfo = gaugeInfos[r];
                var gauge = gauges[r];
                // AddOrModify reuses the rectangle at index r if it exists, so its state from
                // earlier updates carries over unless it is overwritten here.
                var rect = Overlay.Rectangles.AddOrModify(r);
                rect.Name = gaugeInfo.Name;
                // A gauge is shown if its main line is valid or at least one width line is valid,
                // and only if it is not hidden. The null-conditional yields null for a missing
                // list, and null compared to true is false.
                rect.IsEnabled = (gauge.Line.IsValid | ((gauge is IMultiWidthLines multiWidth) && multiWidth.WidthLines?.Any(wl => wl.IsValid) == true)) && !gaugeInfo.IsHidden;

                UpdateAsDividedRectangle(rect, gauge);

                rect.DividingLine.StartMarker.MarkerColor = gaugeInfo.IsStartPointFixed ? FixedColor : CompositeRect.DefaultCircleColor;
                // A fixed or invalid endpoint hides its template, which also leaves it out of
                // RefreshTemplateEvalutions and UpdateTemplateSize.
                rect.DividingLine.StartMarker.TemplateHidden = gaugeInfo.IsStartPointFixed || !gauge.Line.IsValid;

                rect.DividingLine.EndMarker.MarkerColor = gaugeInfo.IsEndPointFixed ? FixedColor : CompositeRect.DefaultCircleColor;
                rect.DividingLine.EndMarker.TemplateHidden = gaugeInfo.IsEndPointFixed || !gauge.Line.IsValid;

                // Gauges without multiple width lines pass null, and UpdateAsWidthTrackable then
                // returns without touching the anchor markers.
                var widthTrackable = gauge is IMultiWidthLines w ? w : null;
                UpdateAsWidthTrackable(rect, gaugeInfo, widthTrackable);
            }

            // Jaws ids start at the gauge count. For example, with 3 gauges where gauges 0 and 2
            // have jaws enabled, ids 3→0 and 4→2 are recorded and rectangleId ends at 5.
            JawsRectagleId2ProbeId.Clear();
            var rectangleId = gauges.Length;
            for (int r = 0; r < gauges.Length; r++)
            {
                var gaugeInfo = gaugeInfos[r];
                var gauge = gauges[r];
                if (gaugeInfo.JawsEnabled)
                {
                    var rect = Overlay.Rectangles.AddOrModify(rectangleId);
                    JawsRectagleId2ProbeId.Add(rectangleId, r);
                    rectangleId++;
                    // Semi-transparent green (alpha 50 of 255) sets jaws rectangles apart from the
                    // gauge rectangles.
                    rect.SquareColor = Color.FromArgb(50, 0, 200, 0);
                    rect.Name = gaugeInfo.Name + " (jaws)";
                    // Unlike the gauge rectangle, visibility here depends only on the main line
                    // being valid, not on the width lines.
                    rect.IsEnabled = gauge.Line.IsValid && !gaugeInfo.IsHidden;

                    var jawsRect = gauge as IJawsRectangle;
                    if (jawsRect != null)
                    {
                        rect.ShowOnlyLines = false;
                        rect.Position = jawsRect.JawsRectangle.Center;
                        rect.Width = (float)jawsRect.JawsRectangle.Width;
                        rect.Height = (float)jawsRect.JawsRectangle.Height;
                    }
                    else
                    {
                        rect.ShowOnlyLines = true;
                    }
                    rect.DividingLineDir = gaugeInfo.LineIsHorizontal ? LineDirection.Horizontal : LineDirection.Vertical;
                    rect.PositionDividingLine(gaugeInfo.JawsLine.StartPoint, gaugeInfo.JawsLine.EndPoint);
                    // The jaws dividing line only positions the rectangle. Its endpoints are
                    // hidden, it is drawn transparent, and it gets no templates.
                    rect.DividingLine.StartMarker.TemplateHidden = true;
                    rect.DividingLine.EndMarker.TemplateHidden = true;
                    rect.DividingLine.HideEndpoints = true;
                    rect.DividingLine.LineColor = Color.Transparent;



                    // The jaws lines are taken from whichever of the two concrete neck gauge types
                    // the tracked entry is.
                    DoubleLine[] jawsLines = null;
                    if (gauge is EvraRen.Domain.DataTypes.Primitives.DeformedNeckGauge gaugeDeformed)
                    {
                        jawsLines = gaugeDeformed.JawsLines;
                    }
                    if (gauge is EvraRen.Domain.DataTypes.Primitives.ReferenceNeckGauge t)
                    {
                        jawsLines = t.JawsLines;
                    }
                    for (int w = 0; w < jawsLines.Length; w++)
                    {
                        // A marker past the current count is new, so UpdateJawsLine gives it
                        // default styling once.
                        bool markerIsNew = w >= rect.AnchorMarkers.Count;
                        var marker = rect.AnchorMarkers.AddOrModify(w);
                        w.GenerateLabelFromId();
                        UpdateJawsLine(marker, markerIsNew, jawsLines[w]);
                    }
                    // Removes anchor markers left over when this gauge had more jaws lines before.
                    rect.AnchorMarkers.TrimExcess(jawsLines.Length);
                    rect.NormalizeLineSettings();

                    // Coloring runs after NormalizeLineSettings, so it is the last write to these
                    // line colors in this pass. It relies on JawsLinesValidities having an entry
                    // for each jaws line.
                    for (int w = 0; w < jawsLines.Length; w++)
                    {
                        if (!gaugeInfo.JawsLinesValidities[w])
                        {
                            rect.AnchorMarkers[w].WidthLine.LineColor = InvalidWidthLineColor;
                        }
                        else
                        {
                            rect.AnchorMarkers[w].WidthLine.LineColor = Color.Blue;
                        }
                    }
                }
            }

            // rectangleId now equals the gauge count plus the jaws rectangle count. Rectangles at
            // higher ids from an earlier update are removed.
            Overlay.Rectangles.TrimExcess(rectangleId);
        }

        /// <summary>
        /// neckGaugeIndex must be a gauge index (jaws ids are mapped back by the caller). An index
        /// at or past the gauge count throws.
        /// </summary>
        protected override void ShowUpdatedContextMenu(int neckGaugeIndex, PointF imageLocation)
        {
            var allGauges = RefDataPx.GetNeckGauges();
            if (neckGaugeIndex >= allGauges.Length) throw new ArgumentOutOfRangeException(nameof(neckGaugeIndex));
            var gaugeRef = allGauges[neckGaugeIndex];

            var checkedActionTypes = ContextMenuActionType.None;
            // Casting -1 sets every flag bit, so with manipulation on all actions are enabled.
            // With it off, only AddWidth and the area calculator are.
            var enabledActionTypes = ManipulationEnabled ? (ContextMenuActionType)(-1L) : ContextMenuActionType.AddWidth | ContextMenuActionType.CrossSectionAreaCalculator;
            var enabledValueType = ManipulationEnabled ? (ContextMenuValueType)(-1) : ContextMenuValueType.None;

            if (gaugeRef.IsStartPointFixed) checkedActionTypes |= ContextMenuActionType.StartPointFixed;
            if (gaugeRef.IsEndPointFixed) checkedActionTypes |= ContextMenuActionType.EndPointFixed;
            if (gaugeRef.IsWidthEqualized) checkedActionTypes |= ContextMenuActionType.WidthEqualized;
            if (gaugeRef.AreWidthLinesIndependent) checkedActionTypes |= ContextMenuActionType.SectionsIndependent;
            if (gaugeRef.AnchorPointsEnabled) checkedActionTypes |= ContextMenuActionType.AnchorPointsEnabled;
            if (gaugeRef.JawsEnabled) checkedActionTypes |= ContextMenuActionType.DetectJaws;
            // The enforced-width box is only editable while widths are equalized.
            if (!gaugeRef.IsWidthEqualized)
            {
                enabledValueType &= ~ContextMenuValueType.EnforcedWidth;
            }

            var contextMenu = GetOrCreateContextMenu(gaugeRef.SupportedGraphDataValueTypes2D, gaugeRef.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.HasValueSelection);

            var lengthTextBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.Length);
            // The length comes from the millimetre graph data for this gauge's name. It shows
            // empty when that data has no value.
            if (lengthTextBox != null) { lengthTextBox.Text = GraphDataMm.GetPrimitiveGraphDataUnits(gaugeRef.Name, GraphDataValueType.LengthEuclidean).SingleOrDefault()?.DataValue?.ToStringInUi() ?? string.Empty; }

            var widthTextBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.CrossSections);
            // The cross-sections box shows how many width lines the reference gauge has.
            if (widthTextBox != null) { widthTextBox.Text = gaugeRef.WidthLines.Length.ToString(); }

            var widthEnforcedTextBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.EnforcedWidth);
            if (widthEnforcedTextBox != null) { widthEnforcedTextBox.Text = gaugeRef.EnforcedWidth?.ToStringInUi() ?? string.Empty; }

            var xSecAreatBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.CrossSectionArea);
            if (xSecAreatBox != null) { xSecAreatBox.Text = gaugeRef.CrossSectionArea.ToStringInUi(); }

            // An empty value-type array is passed, so no graph value types are preselected here.
            contextMenu.Show(neckGaugeIndex, gaugeRef.Name, new GraphDataValueType[0], enabledValueType, enabledActionTypes, checkedActionTypes, Is2D, gaugeRef.IsDecorator, imageLocation);
        }

        /// <summary>
        /// Gauges with rectangle geometry are drawn as a full divided rectangle. Any other gauge is
        /// drawn as a bare line from its start and end points.
        /// </summary>
        private static void UpdateAsDividedRectangle(CompositeRect rectangle, ILine probe)
        {
            var divRectangleProbe = probe as IDividedRectangle;
            if (divRectangleProbe != null)
            {
                rectangle.ShowOnlyLines = false;
                rectangle.Position = divRectangleProbe.Rectangle.Center;
                rectangle.Width = (float)divRectangleProbe.Rectangle.Width;
                rectangle.Height = (float)divRectangleProbe.Rectangle.Height;
                rectangle.DividingLineDir = divRectangleProbe.LineIsHorizontal ? LineDirection.Vertical : LineDirection.Horizontal;
                rectangle.PositionDividingLine(probe.Line.StartPoint, probe.Line.EndPoint);
            }
            else
            {
                rectangle.ShowOnlyLines = true;
                rectangle.DividingLine.StartMarker.Position = probe.Line.StartPoint;
                rectangle.DividingLine.EndMarker.Position = probe.Line.EndPoint;
            }
        }

        /// <summary>
        /// Mirrors each width line onto an anchor marker at the same index, then trims extra
        /// markers and applies validity and selection colors after NormalizeLineSettings.
        /// </summary>
        private void UpdateAsWidthTrackable(CompositeRect rectangle, ReferenceNeckGauge gaugeInfo, IMultiWidthLines widthTrackable)
        {
            if (widthTrackable == null)
            {
                return;
            }

            var widthLines = widthTrackable.WidthLines;

            for (int w = 0; w < widthLines.Length; w++)
            {
                bool markerIsNew = w >= rectangle.AnchorMarkers.Count;
                var marker = rectangle.AnchorMarkers.AddOrModify(w);
                var label = w.GenerateLabelFromId();
                // A missing or too-short anchor point array gives DoublePoint.Invalid for that
                // width line instead of an index error.
                var anchorPoint = widthTrackable.AnchorPoints != null && w < widthTrackable.AnchorPoints.Length ? widthTrackable.AnchorPoints[w] : DoublePoint.Invalid;
                UpdateWidthLine(marker, markerIsNew, gaugeInfo.AreWidthLinesIndependent, widthLines[w], label, widthTrackable.AnchorPointsEnabled, anchorPoint);
            }
            rectangle.AnchorMarkers.TrimExcess(widthLines.Length);
            rectangle.NormalizeLineSettings();

            // Validity flags exist only on reference width lines, so tracked gauges of other types
            // keep their normal line colors.
            var widthTrackableRef = widthTrackable as IReferenceMultiWidthLines;
            if (widthTrackableRef != null)
            {
                for (int i = 0; i < widthLines.Length; i++)
                {
                    if (!widthTrackableRef.WidthLinesValidities[i])
                    {
                        rectangle.AnchorMarkers[i].WidthLine.LineColor = InvalidWidthLineColor;
                    }
                }
            }

            // SelectedWidthLineId of -1 means no width line is selected. The highlight is applied
            // only in view-only mode, doubling the width of that line and recoloring it.
            var shortestWidthLineId = widthTrackable.SelectedWidthLineId;
            if (!ManipulationEnabled && shortestWidthLineId > -1)
            {
                var shortestLine = rectangle.AnchorMarkers[shortestWidthLineId].WidthLine;
                shortestLine.LineWidth *= 2;
                shortestLine.LineColor = ShortestWidthLineColor;
            }
        }

        /// <summary>
        /// Writes one width line into its marker. Default marker styling is applied only when the
        /// marker was just created, so later updates keep its look.
        /// </summary>
        private void UpdateWidthLine(
            CompositeMarker widthMarker,
            bool newMarker,
            bool areWidthLinesIndependent,
            DoubleLine widthLine,
            string label,
            bool anchorPointsEnabled,
            DoublePoint anchorPoint)
        {
            if (newMarker)
            {
                widthMarker.MainMarker.MarkerColor = CompositeRect.DefaultCircleColor;
                widthMarker.MainMarker.Size = MarkerLine.DefaultWidthMarkerSize;
                widthMarker.MainMarker.Width = MarkerLine.DefaultWidthMarkerWidth;
            }

            // The anchor handle is shown only when anchor points are enabled, and only then is its
            // position updated.
            widthMarker.MainMarker.IsEnabled = anchorPointsEnabled;
            if (anchorPointsEnabled)
            {
                widthMarker.Position = anchorPoint.ToPointF();
                // With independent width lines the label appears once: on the anchor marker when
                // anchors are enabled, otherwise on the width line itself.
                widthMarker.MainMarker.Info = areWidthLinesIndependent ? label : string.Empty;
            }

            // An invalid width line is disabled, but its endpoint markers still move to its
            // coordinates.
            widthMarker.WidthLine.IsEnabled = widthLine.IsValid;
            widthMarker.WidthLine.Text = areWidthLinesIndependent && !anchorPointsEnabled ? label : string.Empty;
            widthMarker.FirstWidthMarker.Position = widthLine.StartPoint.ToPointF();
            widthMarker.SecondWidthMarker.Position = widthLine.EndPoint.ToPointF();
        }

        /// <summary>
        /// Same as UpdateWidthLine for a jaws line, except the anchor handle is always disabled and
        /// no label is set.
        /// </summary>
        private void UpdateJawsLine(CompositeMarker widthMarker, bool newMarker, DoubleLine widthLine)
        {
            if (newMarker)
            {
                widthMarker.MainMarker.MarkerColor = CompositeRect.DefaultCircleColor;
                widthMarker.MainMarker.Size = MarkerLine.DefaultWidthMarkerSize;
                widthMarker.MainMarker.Width = MarkerLine.DefaultWidthMarkerWidth;
            }

            widthMarker.MainMarker.IsEnabled = false;
            widthMarker.WidthLine.IsEnabled = widthLine.IsValid;
            widthMarker.FirstWidthMarker.Position = widthLine.StartPoint.ToPointF();
            widthMarker.SecondWidthMarker.Position = widthLine.EndPoint.ToPointF();
        }

        /// <summary>
        /// Places a vertical gauge centered on the click. The 120-pixel length is converted to
        /// image units by comparing screen (0,0) with (120,120) on the X axis. For example, if that
        /// gives 60 units, the line runs from y-30 to y+30.
        /// </summary>
        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && PrimitiveEntryActive)
            {
                var mousePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                var lengthOffsetRaw = GLCanvas.ConvertScreenToImagePoint(0, 0);
                var validLengthRaw = GLCanvas.ConvertScreenToImagePoint(NeckGaugesInitialLenght, NeckGaugesInitialLenght);
                var length = Math.Abs(validLengthRaw.X - lengthOffsetRaw.X);
                var startPoint = new DoublePoint(mousePoint.X, mousePoint.Y - length * 0.5);
                var endPoint = new DoublePoint(mousePoint.X, mousePoint.Y + length * 0.5);
                var primitive = Create(startPoint, endPoint, length);
                // Restricted value types are deselected before the primitive is added to the
                // reference data.
                PrimitivesOverlayBase.DeselectRestrictedValueTypesIfNeeded(primitive);
                RefDataPx.AddPrimitive(primitive);
            }
        }

        /// <summary>
        /// Shift plus left click deletes a gauge, but not a jaws rectangle, and only while
        /// manipulation is enabled. A right click opens the menu for a gauge, or for the gauge that
        /// owns a jaws rectangle.
        /// </summary>
        private void Overlay_RectangleSelected(object sender, RectangleSelectedEventArgs e)
        {
            var probesCount = RefDataPx.GetNeckGauges().Length;
            if (e.Button == MouseButtons.Left &&
                ManipulationEnabled &&
                Control.ModifierKeys == Keys.Shift)
            {
                if (e.RectangleId < probesCount)
                {
                    RefDataPx.RemovePrimitive(PrimitiveType, e.RectangleId);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                var probeId = e.RectangleId;
                bool isValid = true;
                // An id past the gauge count that is not in the jaws map is ignored and opens no
                // menu.
                if (probeId >= probesCount)
                {
                    if (JawsRectagleId2ProbeId.ContainsKey(probeId))
                    {
                        probeId = JawsRectagleId2ProbeId[probeId];
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                if (isValid)
                {
                    ShowUpdatedContextMenu(probeId, e.Location);
                }
            }
        }

        /// <summary>
        /// A moved gauge rectangle changes the gauge's main geometry. A moved jaws rectangle
        /// changes the jaws area of its owning gauge. Unmapped ids are ignored.
        /// </summary>
        private void Overlay_RectangleMoved(object sender, RectangleChangedEventArgs e)
        {
            var probesCount = RefDataPx.GetNeckGauges().Length;
            if (e.RectangleId < probesCount)
            {
                RefDataPx.NeckGaugeModifier.ChangeMain(
                e.RectangleId,
                    e.RectanglePosition,
                e.RectangleWidth,
                    e.RectangleHeight,
                e.DivLineStartPosition,
                    e.DivLineEndPosition);
            }
            else
            {
                if (JawsRectagleId2ProbeId.ContainsKey(e.RectangleId))
                {
                    RefDataPx.NeckGaugeModifier.ChangeJawsArea(
                        JawsRectagleId2ProbeId[e.RectangleId],
                        e.RectanglePosition,
                        e.RectangleWidth,
                        e.RectangleHeight,
                        e.DivLineStartPosition,
                        e.DivLineEndPosition);
                }
            }
        }

        /// <summary>
        /// Resizing is routed the same way as moving: main area for gauge ids, jaws area through
        /// the map for jaws ids.
        /// </summary>
        private void Overlay_RectangleExpanded(object sender, RectangleExpandedEventArgs e)
        {
            var probesCount = RefDataPx.GetNeckGauges().Length;
            if (e.RectangleId < probesCount)
            {
                RefDataPx.NeckGaugeModifier.ExpandMain(e.RectangleId, e.RectangleSize);
            }
            else
            {
                if (JawsRectagleId2ProbeId.ContainsKey(e.RectangleId))
                {
                    RefDataPx.NeckGaugeModifier.ExpandJawsArea(JawsRectagleId2ProbeId[e.RectangleId], e.RectangleSize);
                }
            }
        }

        /// <summary>
        /// Only gauge rectangles accept width-line edits. Drags on jaws lines are dropped here.
        /// </summary>
        private void Overlay_WidthMarkerMoved(object sender, WidthLineChangedEventArgs e)
        {
            var probesCount = RefDataPx.GetNeckGauges().Length;
            if (e.RectangleId >= probesCount)
            {
                return;
            }

            // The two dragged endpoint positions become the new width line at WidthLineId.
            RefDataPx.NeckGaugeModifier.ChangeWidthLine(
                e.RectangleId,
                e.WidthLineId,
                new DoubleLine(e.StartMarkerPosition, e.EndMarkerPosition));
        }
    }

}
