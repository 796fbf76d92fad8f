/*
 * Provides the crack-probe overlay, whose context menu exposes the probes' detection settings.
 * ShowUpdatedContextMenu looks up the probe by index in the pixel-space reference data. It works
 * out which menu entries are enabled and checked from ManipulationEnabled and from the probe's
 * detection method and flags. It then fills the combo boxes with the probe's current settings and
 * shows the menu. Template evaluation and template sizing are overridden as no-ops for this probe
 * type.
 */
using System;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using PrimitiveType = EvraRen.Domain.DataTypes.Primitives.PrimitiveType;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class CrackProbeOverlay : LineProbesOverlayBase
    {
        /// <summary>
        /// In 2D the menu can edit the angle measurement distance and the crack strain threshold;
        /// in 3D nothing is offered.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.AngleMeasurementDistance
                                                                           | ContextMenuValueType.CrackStrainThreshold;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.PreventShortening
                                                                             | ContextMenuActionType.StrictGrowDirection
                                                                             | ContextMenuActionType.Hide
                                                                             | ContextMenuActionType.Delete;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        public CrackProbeOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.CrackProbe, System.Drawing.Color.BlueViolet, System.Drawing.Color.Gray)
        {
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, System.Drawing.PointF imageLocation)
        {
            ReferenceCrackProbe[] allProbes = RefDataPx.GetCrackProbes();

            // An index past the end becomes ArgumentOutOfRangeException before the array is
            // accessed.
            if (probeIndex >= allProbes.Length)
                throw new ArgumentOutOfRangeException(nameof(probeIndex));

            ReferenceCrackProbe probe = allProbes[probeIndex];

            ContextMenuActionType checkedActionTypes = ContextMenuActionType.None;
            // When manipulation is disabled, the mask keeps at most the ReadOnly flag and every
            // value field is disabled.
            ContextMenuActionType enabledActionTypes = ManipulationEnabled
                                                           ? ~ContextMenuActionType.None
                                                           : ~ContextMenuActionType.None
                                                             & ContextMenuActionType.ReadOnly;
            ContextMenuValueType enabledValueTypes = ManipulationEnabled
                                                         ? ~ContextMenuValueType.None
                                                         : ContextMenuValueType.None;

            // StrictGrowDirection applies only to automatic detection, and
            // AngleMeasurementDistance only to linear detection. An automatic probe keeps the
            // grow-direction action but loses the angle distance field; a linear probe keeps the
            // field but loses the action.
            if (probe.DetectionMethod != CrackDetectionMethod.Automatic)
                enabledActionTypes &= ~ContextMenuActionType.StrictGrowDirection;

            if (probe.DetectionMethod != CrackDetectionMethod.Linear)
                enabledValueTypes &= ~ContextMenuValueType.AngleMeasurementDistance;

            // The check marks mirror the probe's own flags, so the menu opens showing its current
            // settings.
            if (probe.PreventShortening)
                checkedActionTypes |= ContextMenuActionType.PreventShortening;
            if (probe.StrictGrowDirection)
                checkedActionTypes |= ContextMenuActionType.StrictGrowDirection;

            PrimitivesOverlayContextMenu contextMenu =
                GetOrCreateContextMenu(probe.SupportedGraphDataValueTypes2D, probe.SupportedGraphDataValueTypes3D);

            // The null-conditional assignments skip any combo box the menu does not contain. The
            // detection method is selected by its description text, so the combo items must match
            // those descriptions.
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.CrackDetectionMethod)?.SelectedItem =
                probe.DetectionMethod.GetDescription();
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.AngleMeasurementDistance)?.Text =
                probe.AngleMeasurementDistance.ToStringInUi();
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.CrackStrainThreshold)?.Text =
                probe.CrackStrainThreshold.ToStringInUi();

            contextMenu.Show(probeIndex, probe.Name, [], enabledValueTypes, enabledActionTypes,
                             checkedActionTypes, Is2D, probe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables() =>
            UpdateLines(RefDataPx.GetCrackProbes(), TrackedDataPxOrMm?.GetRenderableCrackProbes());

        /// <summary>
        /// Both overrides are empty, so crack probes get neither template evaluation nor template
        /// size updates from the base.
        /// </summary>
        public override void RefreshTemplateEvalutions()
        {
        }

        protected override void UpdateTemplateSize()
        {
        }
    }
}
