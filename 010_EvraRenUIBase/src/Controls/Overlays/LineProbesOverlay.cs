/*
 * Provides the canvas overlay for straight line probes, with the line probe type, a blue-violet
 * and a lime-green colour, and its own 2D and 3D context menu value and action sets. Its context
 * menu draws on two sources: the flags and the cross-section area come from the pixel reference
 * probe, while length and width are looked up by probe name in the millimetre graph data. It also
 * pushes the width template size to the two width markers of every drawn line, and holds a
 * coordinate system that callers set. UpdateRenderables sends the reference and tracked line
 * probes to the shared line update.
 */
using System;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using OpenGLCanvas2DProps.Components;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class LineProbesOverlay : LineProbesOverlayBase
    {
        public LineProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.LineProbe, Color.BlueViolet, Color.LimeGreen)
        {
        }

        private CoordinateSystem2D _coordinateSystem;

        /// <summary>
        /// Width is offered only in 2D; the 3D set keeps length and cross-section area.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D =>
            ContextMenuValueType.Length |
            ContextMenuValueType.Width |
            ContextMenuValueType.CrossSectionArea;

        protected override ContextMenuValueType ContextMenuValueTypes3D =>
            ContextMenuValueType.Length |
            ContextMenuValueType.CrossSectionArea;

        protected override ContextMenuActionType ContextMenuActionTypes2D =>
            ContextMenuActionType.CrossSectionAreaCalculator |
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.LengthAndRotationLocked |
            ContextMenuActionType.AlignWithX |
            ContextMenuActionType.AlignWithY |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.ConvertToNeckGauge |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        /// <summary>
        /// Unlike the 2D set, 3D leaves out the length-and-rotation lock, both axis alignments and
        /// the neck gauge conversion.
        /// </summary>
        protected override ContextMenuActionType ContextMenuActionTypes3D =>
            ContextMenuActionType.CrossSectionAreaCalculator |
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        public CoordinateSystem2D CoordinateSystem { get => _coordinateSystem; set => _coordinateSystem = value; }
        /// <summary>
        /// Assigns through the CoordinateSystem property, so both ways of setting end in the same
        /// field.
        /// </summary>
        public void SetCoordinateSystem(CoordinateSystem2D coordinateSystem)
        {
            CoordinateSystem = coordinateSystem;
        }

        protected override void UpdateWidthTemplateSize()
        {
            // Each marker line has one middle marker with two width markers; both get the current
            // WidthTemplateSize, so a change reaches every line already in the overlay.
            foreach (MarkerLine markerLine in Overlay.Lines)
            {
                markerLine.MiddleMarker.FirstWidthMarker.TemplateSize = WidthTemplateSize;
                markerLine.MiddleMarker.SecondWidthMarker.TemplateSize = WidthTemplateSize;
            }
        }

        protected override void ShowUpdatedContextMenu(int markerLineIndex, PointF imageLocation)
        {
            ReferenceLineProbe[] lineProbes = RefDataPx.GetLineProbes();
            // Only the upper bound is checked; a negative index throws IndexOutOfRangeException at
            // the array access below.
            if (markerLineIndex >= lineProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(markerLineIndex));
            }

            ReferenceLineProbe probe = lineProbes[markerLineIndex];

            ContextMenuActionType actionTypes = ContextMenuActionType.None;
            // With manipulation enabled both masks start with every bit set; otherwise the action
            // mask is Hide alone and the value mask is empty, so later bit clearing leaves them as
            // they are.
            ContextMenuActionType disableActionTypes = ManipulationEnabled ? ~ContextMenuActionType.None : ContextMenuActionType.Hide;
            ContextMenuValueType disableValueTypes = ManipulationEnabled ? ~default(ContextMenuValueType) : default(ContextMenuValueType);

            if (probe.IsStartPointFixed) actionTypes |= ContextMenuActionType.StartPointFixed;
            if (probe.IsEndPointFixed) actionTypes |= ContextMenuActionType.EndPointFixed;
            if (probe.IsLengthAndRotationLocked) actionTypes |= ContextMenuActionType.LengthAndRotationLocked;
            actionTypes = CheckAlignmentTypes(actionTypes, probe.Line);

            // An invalid line clears only the Calculate action bit here, unlike the chain overlay,
            // which also clears MeasureGauge.
            if (!probe.Line.IsValid) disableActionTypes &= ~ContextMenuActionType.Calculate;
            // A probe whose width is not tracked clears the Width value bit.
            if (!probe.IsWidthTracked) disableValueTypes &= ~ContextMenuValueType.Width;

            if (!Is2D && !IsCameraCalibrated) disableValueTypes &= ~ContextMenuValueType.DensityTrg;

            PrimitivesOverlayContextMenu menuContextMenu = GetOrCreateContextMenu(probe.SupportedGraphDataValueTypes2D, probe.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None);

            ToolStripComboBox lengthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Length);
            if (lengthComboBox != null)
            {
                // The length box shows the probe's PrimitiveOriginalGaugeLength unit from the
                // millimetre graph data, matched by name. SingleOrDefault yields null when there
                // is none, which gives an empty box, and it throws InvalidOperationException if
                // more than one unit matches.
                PrimitiveGraphDataUnit lengthGraphDataUnitMm = GraphDataMm.GetPrimitiveGraphDataUnits(probe.Name, GraphDataValueType.PrimitiveOriginalGaugeLength)
                    .SingleOrDefault();
                lengthComboBox.Text = lengthGraphDataUnitMm?.DataValue?.ToStringInUi() ?? string.Empty;
            }

            ToolStripComboBox widthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Width);
            if (widthComboBox != null)
            {
                // Width uses the WidthEuclidean unit, with the same null-to-empty fallback and
                // single-match rule.
                PrimitiveGraphDataUnit widthGraphDataUnit = GraphDataMm.GetPrimitiveGraphDataUnits(probe.Name, GraphDataValueType.WidthEuclidean)
                    .SingleOrDefault();
                widthComboBox.Text = widthGraphDataUnit?.DataValue?.ToStringInUi() ?? string.Empty;
            }

            ToolStripComboBox areaComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.CrossSectionArea);
            if (areaComboBox != null)
            {
                // The area comes straight from the reference probe, not from graph data.
                areaComboBox.Text = probe.CrossSectionArea.ToStringInUi();
            }

            menuContextMenu.Show(
                markerLineIndex, probe.Name,
                Array.Empty<GraphDataValueType>(),
                disableValueTypes, disableActionTypes, actionTypes,
                Is2D, probe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            // If TrackedDataPxOrMm is null, null is passed as the renderable line probes.
            UpdateLines(RefDataPx.GetLineProbes(), TrackedDataPxOrMm?.GetRenderableLineProbes());
        }
    }
}
