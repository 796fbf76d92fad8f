/*
 * Provides the canvas overlay for chain probes. It fixes the chain probe primitive type, a
 * blue-violet and a gray colour, and the value and action sets its context menu offers in 2D and
 * 3D. When a menu is requested for a probe index, the probe is read from the pixel reference data.
 * Its flags become the current action states and the enable masks, and the menu's combo boxes are
 * filled from the probe before the menu is shown at the image location. UpdateRenderables hands
 * the reference chain probes and the tracked renderable ones to the shared line update.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.UI.Base.Controls.ContextMenus;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class ChainProbesOverlay : LineProbesOverlayBase
    {
        public ChainProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.ChainProbe, Color.BlueViolet,
            Color.Gray)
        {
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D =>
            ContextMenuValueType.Length |
            ContextMenuValueType.OriginalGaugeLength |
            ContextMenuValueType.AveragingThreshold |
            ContextMenuValueType.CrossSectionArea |
            ContextMenuValueType.Segments;

        /// <summary>
        /// 3D reuses the 2D value combination exactly, so editing the 2D set changes both.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueTypes2D;

        protected override ContextMenuActionType ContextMenuActionTypes2D =>
            ContextMenuActionType.CrossSectionAreaCalculator |
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.AlignWithX |
            ContextMenuActionType.AlignWithY |
            ContextMenuActionType.ExtendedGaugeMeasured |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        /// <summary>
        /// This is the 2D action set without AlignWithX and AlignWithY, so axis alignment is never
        /// offered in 3D.
        /// </summary>
        protected override ContextMenuActionType ContextMenuActionTypes3D =>
            ContextMenuActionType.CrossSectionAreaCalculator |
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.ExtendedGaugeMeasured |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        protected override void ShowUpdatedContextMenu(int chainProbeIndex, PointF imageLocation)
        {
            ReferenceChainProbe[] chainProbes = RefDataPx.GetChainProbes();
            // Only the upper bound is checked here; a negative index reaches the array access and
            // throws IndexOutOfRangeException there instead.
            if (chainProbeIndex >= chainProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(chainProbeIndex));
            }

            ReferenceChainProbe probe = chainProbes[chainProbeIndex];

            // actionTypes gathers the probe's current on/off flags, which are passed to the menu
            // separately from the two masks.
            ContextMenuActionType actionTypes = ContextMenuActionType.None;
            // With manipulation enabled both masks start with every bit set (~None and ~default);
            // otherwise the action mask holds only Hide and the value mask holds nothing, so the
            // bit clearing below then changes nothing.
            ContextMenuActionType disableActionTypes = ManipulationEnabled ? ~ContextMenuActionType.None : ContextMenuActionType.Hide;
            ContextMenuValueType disableValueTypes = ManipulationEnabled ? ~default(ContextMenuValueType) : default(ContextMenuValueType);

            if (probe.ExtendedGaugeMeasured) actionTypes |= ContextMenuActionType.ExtendedGaugeMeasured;
            if (probe.IsStartPointFixed) actionTypes |= ContextMenuActionType.StartPointFixed;
            if (probe.IsEndPointFixed) actionTypes |= ContextMenuActionType.EndPointFixed;
            actionTypes = CheckAlignmentTypes(actionTypes, probe.Line);

            // An invalid line clears the Calculate and MeasureGauge action bits and the point
            // count, segment length and segment value bits from the masks built above.
            if (!probe.Line.IsValid)
            {
                disableActionTypes &= ~(ContextMenuActionType.Calculate | ContextMenuActionType.MeasureGauge);
                disableValueTypes &= ~(ContextMenuValueType.PointsCount | ContextMenuValueType.SegmentLength |
                                       ContextMenuValueType.Segments);
            }
            // In 3D without camera calibration the DensityTrg value bit is cleared as well.
            if (!Is2D && !IsCameraCalibrated) disableValueTypes &= ~ContextMenuValueType.DensityTrg;

            PrimitivesOverlayContextMenu menuContextMenu = GetOrCreateContextMenu(probe.SupportedGraphDataValueTypes2D, probe.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None);

            ToolStripComboBox lengthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Length);
            if (lengthComboBox != null)
            {
                lengthComboBox.Text = probe.LastKnownLineLengthMm.ToStringInUi();
            }

            ToolStripComboBox originalGaugeLengthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.OriginalGaugeLength);
            if (originalGaugeLengthComboBox != null)
            {
                originalGaugeLengthComboBox.Text = probe.OriginalGaugeLength.ToStringInUi();
            }

            // Dividers is not in this class's value sets; the box is filled only if the menu has
            // one, and a null lookup skips it like every other box here.
            ToolStripComboBox dividersComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Dividers);
            if (dividersComboBox != null)
            {
                dividersComboBox.Text = probe.Dividers.Length.ToString();
            }
            ToolStripComboBox segmentsComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Segments);
            if (segmentsComboBox != null)
            {
                segmentsComboBox.Text = probe.Segments.Length.ToString();
            }
            ToolStripComboBox averagingThresholdComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.AveragingThreshold);
            if (averagingThresholdComboBox != null)
            {
                // A probe without an averaging threshold shows an empty box rather than a number.
                averagingThresholdComboBox.Text = probe.AveragingThreshold.HasValue ? probe.AveragingThreshold.Value.ToStringInUi() : string.Empty;
            }

            ToolStripComboBox areaComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.CrossSectionArea);
            if (areaComboBox != null)
            {
                areaComboBox.Text = probe.CrossSectionArea.ToStringInUi();
            }

            // An empty graph data value type array is passed, so no such types are handed to the
            // menu from here.
            menuContextMenu.Show(
                chainProbeIndex, probe.Name,
                Array.Empty<GraphDataValueType>(),
                disableValueTypes, disableActionTypes, actionTypes,
                Is2D, probe.IsDecorator, imageLocation);
        }
        public override void UpdateRenderables()
        {
            // When no tracked data is present, the null-conditional passes null as the renderable
            // set.
            UpdateLines(RefDataPx.GetChainProbes(), TrackedDataPxOrMm?.GetRenderableChainProbes());
        }
    }
}
