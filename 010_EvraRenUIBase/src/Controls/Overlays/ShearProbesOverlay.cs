using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public class ShearProbesOverlay
        : PrimitivesOverlayBase<LinesOverlay>
    {
        public ShearProbesOverlay(OpenGLCanvas2D glCanvas) 
            : base(glCanvas, PrimitiveType.ShearProbe)
        {
            // Canvas mouse events drive entry of new probes, while the overlay's own events handle
            // picking and dragging of existing markers.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;

            Overlay.LineSelected += Overlay_LineSelected;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
        }

        /// <summary>
        /// Used for a probe's markers when its tracked spline is not valid.
        /// </summary>
        private static readonly Color OrphanedProbeColor = Color.DarkGray;

        protected override ContextMenuValueType ContextMenuValueTypes2D
        {
            get
            {
                return ContextMenuValueType.Angle;
            }
        }

        protected override ContextMenuValueType ContextMenuValueTypes3D
        {
            get
            {
                return ContextMenuValueType.None;
            }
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
            get
            {
                return ContextMenuActionType.None;
            }
        }

        protected override LinesOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new LinesOverlay(glCanvas, false);
        }

        public override void RefreshTemplateEvalutions()
        {
            if(!ManipulationEnabled || TemplateSize.IsEmpty)
            {    return; }

            // Lines come in pairs, so stepping by two and reading i + 1 relies on the list always
            // holding an even count; each probe's four blade endpoints get their own template
            // colour.
            for(int i = 0; i < Overlay.Lines.Count; i += 2)
            {
                MarkerLine ml1 = Overlay.Lines[i];
                MarkerLine ml2 = Overlay.Lines[i + 1];

                ml1.StartMarker.TemplateColor = EvaluateMarkerTemplate((DoublePoint)ml1.StartMarker.Position, false);
                ml1.EndMarker.TemplateColor = EvaluateMarkerTemplate((DoublePoint)ml1.EndMarker.Position, false);
                ml2.StartMarker.TemplateColor = EvaluateMarkerTemplate((DoublePoint)ml2.StartMarker.Position, false);
                ml2.EndMarker.TemplateColor = EvaluateMarkerTemplate((DoublePoint)ml2.EndMarker.Position, false);
            }
        }

        public override void RefreshWidthTemplateEvalutions()
        {
        }

        protected override void UpdateTemplateSize()
        {
            // Uses the same pairwise walk as RefreshTemplateEvalutions and gives all four
            // endpoints of every probe the current template size.
            for(int i = 0; i < Overlay.Lines.Count; i += 2)
            {
                MarkerLine ml1 = Overlay.Lines[i];
                MarkerLine ml2 = Overlay.Lines[i + 1];
                
                ml1.StartMarker.TemplateSize = (SizeF)TemplateSize;
                ml1.EndMarker.TemplateSize = (SizeF)TemplateSize;
                ml2.StartMarker.TemplateSize = (SizeF)TemplateSize;
                ml2.EndMarker.TemplateSize = (SizeF)TemplateSize;
            }
        }

        protected override void UpdateWidthTemplateSize()
        {
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            var probes = RefDataPx.GetShearProbes();
            if(probeIndex/2 >= probes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(probeIndex));
            }

            var probe = probes[probeIndex / 2];
            // With manipulation disabled no value types are offered; otherwise every flag bit is
            // set by casting -1.
            var valueTypes =
                (ManipulationEnabled == false) ?
                (ContextMenuValueType)0 : (ContextMenuValueType)(-1);
            var actionTypes =
                (ManipulationEnabled == false) ?
                (ContextMenuActionType)(1L << 33) : (ContextMenuActionType)(-1);
            var typeSpecificActionTypes = ContextMenuActionType.None;
            // Adds the angle-locked action flag only for probes that are locked.
            if(probe.IsAngleLocked){ typeSpecificActionTypes |= ContextMenuActionType.AngleLocked; }

            var contextMenu = GetOrCreateContextMenu(
                probe.SupportedGraphDataValueTypes2D,
                probe.SupportedGraphDataValueTypes3D);

            var angleComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.Angle);
            const GraphDataValueType kAngle = GraphDataValueType.__2D_Angle_Deg_;
            if(angleComboBox != null)
            {
                // Fills the angle box with the first unit recorded for this probe's name and the
                // degree-angle value type, or leaves it empty when none exists.
                var primitiveUnit = GraphDataMm
                    .GetPrimitiveGraphDataUnits(probe.Name, kAngle)
                    .FirstOrDefault();
                angleComboBox.Text = primitiveUnit?.DataValue?.ToStringInUi() ?? string.Empty;
            }

            // The probe index is passed here, not the line id.
            contextMenu.Show(probeIndex/2, probe.Name, new GraphDataValueType[]{},
                valueTypes, actionTypes, typeSpecificActionTypes, base.Is2D,
                probe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            var primitives = RefDataPx.GetShearProbes();
            // The null-conditional gives null when there is no tracked data source as well as when
            // no probes were computed, and both cases end the refresh early.
            var splines = TrackedDataPxOrMm?.GetRenderableShearProbes();

            if(splines == null){ return; } // Tracked data hasn't been calculated.

            for(int s = 0; s < splines.Length; s++)
            {
                // Reference probes and tracked splines are paired by index, so the reference array
                // must be at least as long as the spline array.
                var primitive = primitives[s];
                var spline = splines[s];
                
                // AddOrModify reuses the line at this index or creates it, keeping the 2s / 2s+1
                // layout that the event handlers decode with division and parity.
                var marker1 = Overlay.Lines.AddOrModify(s * 2);
                var marker2 = Overlay.Lines.AddOrModify(s * 2 + 1);

                // Only the second-blade line shows the probe's name.
                marker2.MiddleLabel = primitive.Name;

                marker1.StartMarker.Position = (PointF)spline.FirstBlade.StartPoint;
                // A marker is shown only when its point is valid and the probe is not hidden; an
                // invalid spline greys the marker but still shows it.
                marker1.StartMarker.IsEnabled = spline.FirstBlade.StartPoint.IsValid && !primitive.IsHidden;
                marker1.StartMarker.MarkerColor = spline.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                marker1.EndMarker.Position = (PointF)spline.FirstBlade.EndPoint;
                marker1.EndMarker.IsEnabled = spline.FirstBlade.EndPoint.IsValid && !primitive.IsHidden;
                marker1.EndMarker.MarkerColor = spline.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                marker2.StartMarker.Position = (PointF)spline.SecondBlade.StartPoint;
                marker2.StartMarker.IsEnabled = spline.SecondBlade.StartPoint.IsValid && !primitive.IsHidden;
                marker2.StartMarker.MarkerColor = spline.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;

                marker2.EndMarker.Position = (PointF)spline.SecondBlade.EndPoint;
                marker2.EndMarker.IsEnabled = spline.SecondBlade.EndPoint.IsValid && !primitive.IsHidden;
                marker2.EndMarker.MarkerColor = spline.IsValid ? AnchoredMarker.DefaultMainColor : OrphanedProbeColor;
            }

            // Trimmed against twice the probe count, the number of lines the loop just filled.
            Overlay.Lines.TrimExcess(splines.Length * 2);
        }

        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button != MouseButtons.Left || PrimitiveEntryActive == false)
            { return; }

            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            var doubleImgLocation = ConvertMmToPxIfNeeded((DoublePoint)imgLocation);

            // The first click starts a probe with all four blade points at the click location and
            // enters entry mode only if RefDataPx accepts the new primitive.
            if(RefDataPx.EnteringPrimitive == false)
            {
                var primitive = ReferencePrimitiveBase.Create(
                    PrimitiveType,
                    new[] { doubleImgLocation, doubleImgLocation,
                            doubleImgLocation, doubleImgLocation });

                if(RefDataPx.AddPrimitive(primitive))
                { RefDataPx.EnteringPrimitive = true; }
            }
            else
            {
                // While entering, a click on the start marker of the newest probe's second blade
                // removes that probe (index -1); entry mode ends either way.
                var activeMarker = this.Overlay.Lines.Last().StartMarker;

                if(activeMarker.HitTest(imgLocation))
                { RefDataPx.RemovePrimitive(PrimitiveType, -1); }

                RefDataPx.EnteringPrimitive = false;
            }
        }

        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Only runs while a probe is being entered; the newest probe's first blade is
            // stretched from its fixed start marker to the cursor.
            if(PrimitiveEntryActive == false || RefDataPx.EnteringPrimitive == false)
            { return; }

            // update the active marker to the mouse position
            var activeProbe = this.Overlay.Lines[this.Overlay.Lines.Count - 2];


            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            var doubleImgLocation = ConvertMmToPxIfNeeded((DoublePoint)imgLocation);

            // Index -1 is the same value the mouse-down handler passes to RemovePrimitive to refer
            // to the newest probe.
            RefDataPx.ShearProbeModifier.ChangeFirstBlade(
                -1,
                ConvertMmToPxIfNeeded((DoublePoint)activeProbe.StartMarker.Position),
                doubleImgLocation, true);
        }

        private void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if(e.Button != MouseButtons.Left || PrimitiveEntryActive == false || RefDataPx.EnteringPrimitive == false)
            { return; }

            var activeMarker = this.Overlay.Lines.Last();

            var imgLocation = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);

            // Releasing away from the second blade's start marker keeps entry mode active so the
            // next click finishes the probe. Because all four points begin at the click location,
            // a release without a drag lands on that marker.
            if(activeMarker.StartMarker.HitTest(imgLocation) == false)
            { RefDataPx.EnteringPrimitive = true; }
        }

        private void Overlay_LineSelected(object sender, LineSelectedEventArgs e)
        {
            // Shift plus left click deletes the probe that owns the selected line, and only while
            // manipulation is enabled.
            if(e.Button == MouseButtons.Left && ManipulationEnabled &&
                Control.ModifierKeys == Keys.Shift)
            {
                RefDataPx.RemovePrimitive(PrimitiveType, e.LineId / 2);
            }
            else if(e.Button == MouseButtons.Right)
            {
                // Passes the raw line id, which ShowUpdatedContextMenu halves into a probe index.
                ShowUpdatedContextMenu(e.LineId, e.Location);
            }
        }

        private void Overlay_MarkerMoved(object sender, LineChangedEventArgs e)
        {
            DoublePoint startMarkerMm = ConvertMmToPxIfNeeded((DoublePoint?)e.StartMarkerPosition);
            DoublePoint endMarkerMm = ConvertMmToPxIfNeeded((DoublePoint?)e.EndMarkerPosition);

            if((e.LineId % 2) == 0)
            {
                RefDataPx.ShearProbeModifier.ChangeFirstBlade(e.LineId / 2, startMarkerMm, endMarkerMm, false);
            }
            else
            {
                RefDataPx.ShearProbeModifier.ChangeSecondBlade(e.LineId / 2, startMarkerMm, endMarkerMm);
            }
        }
    }
}
