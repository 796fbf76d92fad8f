/*
 * Provides the canvas overlay for polyline probes, built like the line and chain variants: a fixed
 * primitive type and colours, 2D and 3D menu sets, and a context menu built on demand for one
 * probe index. Beyond the shared flags it reports independent segments and free edit mode. It
 * treats the polyline as unfit for calculation when its line or any divider is invalid. Both
 * length boxes are filled from one graph data unit, the A1 original gauge length for the probe's
 * name. UpdateRenderables passes the reference and tracked polyline probes to the shared line
 * update.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Base.Controls.ContextMenus;
using OpenGLCanvas2DProps.Components;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class PolylineProbesOverlay : LineProbesOverlayBase
    {
        public PolylineProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.PolylineProbe, Color.BlueViolet, Color.LimeGreen)
        {
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D =>
            ContextMenuValueType.Length | ContextMenuValueType.Segments;

        /// <summary>
        /// 3D offers the same two value types as 2D.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueTypes2D;

        protected override ContextMenuActionType ContextMenuActionTypes2D =>
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.LengthAndRotationLocked |
            ContextMenuActionType.AlignWithX |
            ContextMenuActionType.AlignWithY |
            ContextMenuActionType.SectionsIndependent |
            ContextMenuActionType.FreeEdit |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        /// <summary>
        /// The 3D actions drop the length-and-rotation lock and the two axis alignments from the 2D
        /// set.
        /// </summary>
        protected override ContextMenuActionType ContextMenuActionTypes3D =>
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.SectionsIndependent |
            ContextMenuActionType.FreeEdit |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.Hide |
            ContextMenuActionType.Delete;

        protected override void ShowUpdatedContextMenu(int polylineProbeIndex, PointF imageLocation)
        {
            ReferencePolylineProbe[] polylineProbes = RefDataPx.GetPolylineProbes();
            // Only the upper bound is checked; a negative index throws IndexOutOfRangeException at
            // the array access.
            if (polylineProbeIndex >= polylineProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(polylineProbeIndex));
            }
            ReferencePolylineProbe probe = polylineProbes[polylineProbeIndex];

            ContextMenuActionType actionTypes = ContextMenuActionType.None;
            // With manipulation disabled, the action mask keeps SectionsIndependent as well as
            // Hide, where the line and chain overlays keep Hide alone.
            ContextMenuActionType disableActionTypes = ManipulationEnabled
                ? ~ContextMenuActionType.None
                : ContextMenuActionType.Hide | ContextMenuActionType.SectionsIndependent;
            ContextMenuValueType disableValueTypes = ManipulationEnabled ? ~default(ContextMenuValueType) : default(ContextMenuValueType);

            if (probe.IsStartPointFixed) actionTypes |= ContextMenuActionType.StartPointFixed;
            if (probe.IsEndPointFixed) actionTypes |= ContextMenuActionType.EndPointFixed;
            if (probe.IsLengthAndRotationLocked) actionTypes |= ContextMenuActionType.LengthAndRotationLocked;
            if (probe.AreSegmentsIndependent) actionTypes |= ContextMenuActionType.SectionsIndependent;

            // Free edit mode is reported as a set action and also clears the DensityTrg value bit,
            // the same bit that the uncalibrated 3D case below clears.
            if (probe.FreeEdit)
            {
                actionTypes |= ContextMenuActionType.FreeEdit;
                disableValueTypes &= ~ContextMenuValueType.DensityTrg;
            }

            if (!Is2D && !IsCameraCalibrated) disableValueTypes &= ~ContextMenuValueType.DensityTrg;
            actionTypes = CheckAlignmentTypes(actionTypes, probe.Line);
            // Any invalid divider counts like an invalid line. With three dividers and one of them
            // invalid, Calculate, AutoAlignDividers and SegmentLength are all cleared.
            if (!probe.Line.IsValid || probe.Dividers.Any(item => !item.IsValid))
            {
                disableActionTypes &= ~(ContextMenuActionType.Calculate | ContextMenuActionType.AutoAlignDividers);
                disableValueTypes &= ~ContextMenuValueType.SegmentLength;
            }

            PrimitivesOverlayContextMenu menuContextMenu = GetOrCreateContextMenu(probe.SupportedGraphDataValueTypes2D, probe.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None);

            ToolStripComboBox lengthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.Length);
            ToolStripComboBox originalGaugeLengthComboBox = menuContextMenu.GetComboBoxOrNull(ContextMenuValueType.OriginalGaugeLength);
            // One lookup serves both boxes, so it runs when either box exists and is skipped when
            // neither does.
            if (lengthComboBox != null || originalGaugeLengthComboBox != null)
            {
                // Only the unit whose series identifier has selector A1 is taken. The cast throws
                // InvalidCastException for a unit whose identifier is not a
                // PrimitiveGraphDataSeriesIdentifier, and two A1 matches make SingleOrDefault
                // throw.
                PrimitiveGraphDataUnit originalGaugeLengthGraphDataUnitMm = GraphDataMm.GetPrimitiveGraphDataUnits(probe.Name, GraphDataValueType.PrimitiveOriginalGaugeLength)
                    .SingleOrDefault(item => ((PrimitiveGraphDataSeriesIdentifier)item.SeriesIdentifier).SelectorType == GraphDataSelectorType.A1);
                if (lengthComboBox != null)
                {
                    // Length and original gauge length are set from the same unit, so they always
                    // show the same text.
                    lengthComboBox.Text = originalGaugeLengthGraphDataUnitMm?.DataValue?.ToStringInUi() ?? string.Empty;
                }

                if (originalGaugeLengthComboBox != null)
                {
                    originalGaugeLengthComboBox.Text = originalGaugeLengthGraphDataUnitMm?.DataValue?.ToStringInUi() ?? string.Empty;
                }
            }


            // Dividers and Segments show counts of the probe's arrays, not lengths.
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

            // An empty graph data value type array is passed, as in the other probe overlays.
            menuContextMenu.Show(
                polylineProbeIndex, probe.Name,
                Array.Empty<GraphDataValueType>(),
                disableValueTypes, disableActionTypes, actionTypes,
                Is2D, probe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            // If TrackedDataPxOrMm is null, null is passed as the renderable polyline probes.
            UpdateLines(RefDataPx.GetPolylineProbes(), TrackedDataPxOrMm?.GetRenderablePolylineProbes());
        }
    }
}
