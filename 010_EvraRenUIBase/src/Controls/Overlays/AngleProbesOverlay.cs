using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using EvraRen.Domain;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Properties;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using CanvasExtensions = EvraRen.Utilities.CanvasExtensions;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public class AngleProbesOverlay : PrimitivesOverlayBase<LinesOverlay>
    {
        /// <summary>
        /// Marker color for probes whose tracked data reports IsValid as false.
        /// </summary>
        private static readonly Color OrphanedProbeColor = Color.DarkGray;

        /// <summary>
        /// True while the first ray of the probe under entry still follows the mouse, and false
        /// once the second ray is being placed; it only has meaning while
        /// RefDataPx.EnteringPrimitive is set.
        /// </summary>
        private bool _enteringFirstRay;

        /// <summary>
        /// Canvas mouse events drive the entry of new probes, while overlay events carry clicks on
        /// existing lines and drags of their markers.
        /// </summary>
        public AngleProbesOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.AngleProbe)
        {
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
            Overlay.LineSelected += Overlay_LineSelected;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
        }
        /// <summary>
        /// In 2D the menu offers the angle value plus angle locking, hiding and deleting; in 3D it
        /// offers no values and no actions.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D
        {
            get { return ContextMenuValueType.Angle; }
        }
        protected override ContextMenuValueType ContextMenuValueTypes3D
        {
            get { return ContextMenuValueType.None; }
        }
        protected override ContextMenuActionType ContextMenuActionTypes2D
        {
            get
            {
                return ContextMenuActionType.AngleLocked | ContextMenuActionType.Hide | ContextMenuActionType.Delete;
            }
        }
        protected override ContextMenuActionType ContextMenuActionTypes3D
        {
            get { return ContextMenuActionType.None; }
        }
        protected override LinesOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new LinesOverlay(glCanvas, false);
        }
        /// <summary>
        /// Only three markers per probe are colored, because the second line's start marker is the
        /// shared vertex already handled through line0. The loop reads i + 1 while stepping by two,
        /// so it expects an even line count.
        /// </summary>
        public override void RefreshTemplateEvalutions()
        {
            if (!ManipulationEnabled)
                return;
            if (TemplateSize.IsEmpty)
                return;

            //For each 2 lines, there is one probe
            for (int i = 0; i < Overlay.Lines.Count; i += 2)
            {
                MarkerLine line0 = Overlay.Lines[i];
                MarkerLine line1 = Overlay.Lines[i + 1];

                line0.StartMarker.TemplateColor = EvaluateMarkerTemplate(line0.StartMarker.Position);
                line0.EndMarker.TemplateColor = EvaluateMarkerTemplate(line0.EndMarker.Position);
                line1.EndMarker.TemplateColor = EvaluateMarkerTemplate(line1.EndMarker.Position);
            }
        }
        public override void RefreshWidthTemplateEvalutions()
        { //No Width
        }
        /// <summary>
        /// Uses the same pairing as RefreshTemplateEvalutions: the size goes to the vertex and to
        /// both ray ends.
        /// </summary>
        protected override void UpdateTemplateSize()
        {
            //For each 2 lines, there is one probe
            for (int i = 0; i < Overlay.Lines.Count; i += 2)
            {
                MarkerLine line0 = Overlay.Lines[i];
                MarkerLine line1 = Overlay.Lines[i + 1];

                line0.StartMarker.TemplateSize = TemplateSize;
                line0.EndMarker.TemplateSize = TemplateSize;
                line1.EndMarker.TemplateSize = TemplateSize;
            }
        }
        protected override void UpdateWidthTemplateSize()
        {
            //No Width
        }
        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            //The index should be divided by 2 because this is a probe, which is now 2 lines
            var probes = this.RefDataPx.GetAngleProbes();
            if (probeIndex / 2 >= probes.Length)
                throw new ArgumentOutOfRangeException("probeIndex");
            var probe = probes[probeIndex / 2];

            // With manipulation on, ~None sets every flag and enables all values and actions;
            // otherwise no values are offered and export is the only action.
            ContextMenuValueType contextMenuValueTypes = ManipulationEnabled ? ~ContextMenuValueType.None : ContextMenuValueType.None;
            ContextMenuActionType contextMenuActionTypes = ManipulationEnabled ? ~ContextMenuActionType.None : ContextMenuActionType.ExportData;
            ContextMenuActionType checkedActions = ContextMenuActionType.None;
            if (probe.IsAngleLocked)
                checkedActions |= ContextMenuActionType.AngleLocked;

            var contextMenu = GetOrCreateContextMenu(probe.SupportedGraphDataValueTypes2D, probe.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None);

            var angleComboBoxTextSelector = contextMenu.GetComboBoxOrNull(ContextMenuValueType.Angle);
            if (angleComboBoxTextSelector != null)
            {
                // The combo box shows the first angle value found under the probe's name, or empty
                // text when there is none.
                var angleGraphData = GraphDataMm.GetPrimitiveGraphDataUnits(probe.Name, GraphDataValueType.Angle).FirstOrDefault();
                angleComboBoxTextSelector.Text = angleGraphData?.DataValue?.ToStringInUi() ?? string.Empty;
            }

            contextMenu.Show(probeIndex / 2, probe.Name, null, contextMenuValueTypes, contextMenuActionTypes, checkedActions, Is2D,
                probe.IsDecorator, imageLocation);
        }
        public override void UpdateRenderables()
        {
            var angleProbes = this.RefDataPx.GetAngleProbes();
            var renderableAngleProbes = TrackedDataPxOrMm?.GetRenderableAngleProbes();
            if (renderableAngleProbes == null)
                return;

            //For each 1 angle probe, there are two lines
            for (int i = 0; i < renderableAngleProbes.Length; ++i)
            {
                ReferenceAngleProbe referenceProbe = angleProbes[i];
                IAngle probe = renderableAngleProbes[i];
                var firstLine = Overlay.Lines.AddOrModify(i*2);
                MarkerLine secondLine;

                // An odd count means the first line was just appended without a partner. The
                // second line is then built on the same start marker object, so the vertex is one
                // marker that moves both rays.
                if (Overlay.Lines.Count%2 == 1)
                {
                    //Add a new line
                    firstLine.StartMarkerShared = true;
                    secondLine = new MarkerLine(firstLine.StartMarker, new NamedMarker());
                    firstLine.EndsWithArrow = true;
                    secondLine.EndsWithArrow = true;
                    Overlay.Lines.Add(secondLine);
                }
                else
                {
                    secondLine = Overlay.Lines[i*2 + 1];
                }

                firstLine.StartMarker.Name = referenceProbe.Name;

                firstLine.StartMarker.Position = probe.Vertex;
                firstLine.StartMarker.IsEnabled = probe.Vertex.IsValid && !referenceProbe.IsHidden;
                firstLine.StartMarker.MarkerColor = probe.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                firstLine.EndMarker.Position = probe.FirstRayEnd;
                firstLine.EndMarker.IsEnabled = probe.FirstRayEnd.IsValid && !referenceProbe.IsHidden;
                firstLine.EndMarker.MarkerColor = probe.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                secondLine.EndMarker.Position = probe.SecondRayEnd;
                secondLine.EndMarker.IsEnabled = probe.SecondRayEnd.IsValid && !referenceProbe.IsHidden;
                secondLine.EndMarker.MarkerColor = probe.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                // The label is cleared first so it disappears when manipulation is off, the view
                // is not 2D, or no angle value exists.
                firstLine.StartMarker.Info = String.Empty;
                if (this.ManipulationEnabled && this.Is2D)
                {
                    var angle = GraphDataMm.GetPrimitiveGraphDataUnits(referenceProbe.Name,
                        GraphDataValueType.Angle).FirstOrDefault()?.DataValue;

                    if (angle != null)
                    {
                        firstLine.StartMarker.Info = angle.Value.ToStringInUi() + " deg.";
                    }
                }
            }
            // Two lines per renderable probe is the count kept, which drops lines left over from
            // probes that are gone.
            Overlay.Lines.TrimExcess(renderableAngleProbes.Length * 2);
        }

        #region Event Handling
        /// <summary>
        /// Entry uses left presses. The first press creates a probe whose vertex and both ray ends
        /// sit at the click point. A release away from the vertex ends the first ray in the same
        /// drag; a release on the vertex leaves the first ray following the mouse until the next
        /// press. The last press fixes the second ray and ends entry. A press on the vertex during
        /// either later step removes the probe.
        /// </summary>
        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !PrimitiveEntryActive)
                return;
            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            DoublePoint physicalPoint = ConvertMmToPxIfNeeded(imgLocation, null);
            if (!RefDataPx.EnteringPrimitive)
            {
                var newLine = ReferencePrimitiveBase.Create(PrimitiveType,
                    new[] { physicalPoint, physicalPoint, physicalPoint });
                if (RefDataPx.AddPrimitive(newLine))
                    RefDataPx.EnteringPrimitive = true;
                _enteringFirstRay = true;
            }
            else if (_enteringFirstRay)
            {
                //If we clicked on the start point of the first line, delete the probe
                if (Overlay.Lines[Overlay.Lines.Count - 2].StartMarker.HitTest(imgLocation))
                    RefDataPx.RemovePrimitive(PrimitiveType, -1);
                _enteringFirstRay = false;
            }
            else
            {
                //If we clicked on the start point of the second line, delete the probe
                if (Overlay.Lines.Last().StartMarker.HitTest(imgLocation))
                    RefDataPx.RemovePrimitive(PrimitiveType, -1);
                RefDataPx.EnteringPrimitive = false;
            }
        }
        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!PrimitiveEntryActive || !RefDataPx.EnteringPrimitive)
                return;

            // The probe under entry owns the last two lines: the next-to-last line for the first
            // ray and the last line for the second. Index -1 passed to the modifier is used for
            // that same probe here, and the vertex is read back from the shared start marker so
            // only the ray end follows the mouse.
            MarkerLine enteredLine = _enteringFirstRay ? Overlay.Lines[Overlay.Lines.Count - 2] : Overlay.Lines.Last();

            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            DoublePoint physicalPoint = ConvertMmToPxIfNeeded(imgLocation, null);
            if (_enteringFirstRay)
                this.RefDataPx.AngleProbeModifier.ChangeFirstRay(-1,
                    ConvertMmToPxIfNeeded(enteredLine.StartMarker.Position, null),
                    physicalPoint);
            else
                this.RefDataPx.AngleProbeModifier.ChangeSecondRay(-1,
                    ConvertMmToPxIfNeeded(enteredLine.StartMarker.Position, null),
                    physicalPoint);

        }

        void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            // This only acts during the first ray: a release away from the vertex ends that ray,
            // so press, drag and release defines it in one gesture.
            if (e.Button != MouseButtons.Left || !PrimitiveEntryActive || !RefDataPx.EnteringPrimitive || !_enteringFirstRay)
                return;

            //Delete the line if it is back on the starting point
            var lastLine = Overlay.Lines.Last();
            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            if (lastLine.StartMarker.HitTest(imgLocation) == false)
                _enteringFirstRay = false;
        }
        /// <summary>
        /// Shift with a left click deletes the whole probe, so line id 3 removes probe 1. A right
        /// click passes the raw line id, which ShowUpdatedContextMenu halves itself.
        /// </summary>
        private void Overlay_LineSelected(object sender, LineSelectedEventArgs e)
        {
            //Shift + left button deletes the probe
            if (e.Button == MouseButtons.Left && this.ManipulationEnabled && Control.ModifierKeys == Keys.Shift)
                this.RefDataPx.RemovePrimitive(PrimitiveType, e.LineId/2);
            else if (e.Button == MouseButtons.Right)
                this.ShowUpdatedContextMenu(e.LineId, e.Location);
        }
        private void Overlay_MarkerMoved(object sender, LineChangedEventArgs e)
        {
            var startPt = ConvertMmToPxIfNeeded(e.StartMarkerPosition, null);
            var endPt = ConvertMmToPxIfNeeded(e.EndMarkerPosition, null);

            if (e.LineId % 2 == 0)
                this.RefDataPx.AngleProbeModifier.ChangeFirstRay(e.LineId/2, startPt, endPt);
            else
                this.RefDataPx.AngleProbeModifier.ChangeSecondRay(e.LineId/2, startPt, endPt);
        }
        #endregion
    }
}
