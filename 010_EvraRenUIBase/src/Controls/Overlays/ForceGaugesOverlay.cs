/*
 * Shows force gauges as line probes drawn with a fixed peak count. Their context menu covers
 * length, stiffness, cross-section area, fixing, locking and alignment. ShowUpdatedContextMenu
 * takes the gauge by index from the pixel-space reference data. It derives the enabled and checked
 * entries from ManipulationEnabled, the gauge's fixed-point and lock flags, and its line's
 * alignment and validity. It then fills the value boxes and shows the menu. The displayed length
 * is read in millimetres from GraphDataMm, while stiffness and cross-section area come straight
 * from the gauge.
 */
using System;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class ForceGaugesOverlay : LineProbesOverlayBase
    {
        /// <summary>
        /// Peak count written onto every force-gauge marker line on each UpdateRenderables call.
        /// </summary>
        private const int ForceGaugeNumPeaks = 20;

        /// <summary>
        /// Length is editable only in 2D; stiffness and cross-section area appear in both views.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.Length
                                                                           | ContextMenuValueType.Stiffness
                                                                           | ContextMenuValueType.CrossSectionArea;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.Stiffness
                                                                           | ContextMenuValueType.CrossSectionArea;

        /// <summary>
        /// 2D adds the fixed-end, locking and axis-alignment actions on top of the calculator, hide
        /// and delete actions that 3D also offers.
        /// </summary>
        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.CrossSectionAreaCalculator
                                                                             | ContextMenuActionType.StartPointFixed
                                                                             | ContextMenuActionType.EndPointFixed
                                                                             | ContextMenuActionType.LengthAndRotationLocked
                                                                             | ContextMenuActionType.AlignWithX
                                                                             | ContextMenuActionType.AlignWithY
                                                                             | ContextMenuActionType.Hide
                                                                             | ContextMenuActionType.Delete;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.CrossSectionAreaCalculator
                                                                             | ContextMenuActionType.Hide
                                                                             | ContextMenuActionType.Delete;

        public ForceGaugesOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.ForceGauge, System.Drawing.Color.DarkGreen, System.Drawing.Color.LightBlue)
        {
        }

        protected override void ShowUpdatedContextMenu(int forceGaugeIndex, System.Drawing.PointF imageLocation)
        {
            ReferenceForceGauge[] allForceGauges = RefDataPx.GetForceGauges();

            // An index past the end becomes ArgumentOutOfRangeException before the array is
            // accessed.
            if (forceGaugeIndex >= allForceGauges.Length)
                throw new ArgumentOutOfRangeException(nameof(forceGaugeIndex));

            ReferenceForceGauge forceGauge = allForceGauges[forceGaugeIndex];

            ContextMenuActionType checkedActionTypes = ContextMenuActionType.None;
            // Without manipulation, the actions narrow to at most ReadOnly and all value fields
            // are disabled.
            ContextMenuActionType enabledActionTypes = ManipulationEnabled
                                                           ? ~ContextMenuActionType.None
                                                           : ~ContextMenuActionType.None
                                                             & ContextMenuActionType.ReadOnly;
            ContextMenuValueType enabledValueTypes = ManipulationEnabled
                                                         ? ~ContextMenuValueType.None
                                                         : ContextMenuValueType.None;

            // Each fixing or locking flag of the gauge turns on its matching check mark.
            if (forceGauge.IsStartPointFixed)
                checkedActionTypes |= ContextMenuActionType.StartPointFixed;
            if (forceGauge.IsEndPointFixed)
                checkedActionTypes |= ContextMenuActionType.EndPointFixed;
            if (forceGauge.IsLengthAndRotationLocked)
                checkedActionTypes |= ContextMenuActionType.LengthAndRotationLocked;

            // The accumulated flags go through CheckAlignmentTypes together with the gauge's line,
            // and its return value becomes the checked set.
            checkedActionTypes = CheckAlignmentTypes(checkedActionTypes, forceGauge.Line);

            // FullyPinDuringCalculation stays enabled only when the gauge's line is valid.
            if (!forceGauge.Line.IsValid)
                enabledActionTypes &= ~ContextMenuActionType.FullyPinDuringCalculation;

            PrimitivesOverlayContextMenu contextMenu =
                GetOrCreateContextMenu(forceGauge.SupportedGraphDataValueTypes2D,
                                       forceGauge.SupportedGraphDataValueTypes3D);

            // Length shows empty text when no Euclidean length unit or value exists.
            // SingleOrDefault still throws if the name has more than one such unit.
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.Length)?.Text =
                GraphDataMm.GetPrimitiveGraphDataUnits(forceGauge.Name, GraphDataValueType.LengthEuclidean)
                           .SingleOrDefault()?.DataValue?.ToStringInUi() ?? string.Empty;
            // Unlike Length, these boxes are dereferenced with the null-forgiving operator, so the
            // menu built from the gauge's supported types must contain them.
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.Stiffness)!.Text =
                forceGauge.Stiffness.ToStringInUi();
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.CrossSectionArea)!.Text =
                forceGauge.CrossSectionArea.ToStringInUi();

            contextMenu.Show(forceGaugeIndex, forceGauge.Name, [], enabledValueTypes, enabledActionTypes,
                             checkedActionTypes, Is2D, forceGauge.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            UpdateLines(RefDataPx.GetForceGauges(), TrackedDataPxOrMm?.GetRenderableForceGauges());

            // This runs after UpdateLines, so the peak count lands on the lines the base has just
            // updated.
            foreach (OpenGLCanvas2DProps.Components.MarkerLine markerLine in Overlay.Lines)
                markerLine.NumberOfPeaks = ForceGaugeNumPeaks;
        }
    }
}
