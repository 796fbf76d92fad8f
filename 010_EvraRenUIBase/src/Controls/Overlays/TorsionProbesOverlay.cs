/*
 * Displays torsion probes as red marker lines with an arrow at the end and arc angles in degrees
 * at both ends; the context menu offers the probe diameter. UpdateRenderables pairs the
 * pixel-space reference probes with tracked renderable lines by index. It then labels the start
 * marker with the Arc1 value and the end marker with Arc2, both read from GraphDataMm.
 * UpdateWidthTemplateSize pushes the shared width template size into the two width markers of
 * every line. ShowUpdatedContextMenu builds the menu from the probe's alignment, its line's
 * validity and ManipulationEnabled.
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
    public sealed class TorsionProbesOverlay : LineProbesOverlayBase
    {
        /// <summary>
        /// Only the diameter value and the hide and delete actions are offered, and only in 2D.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.Diameter;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.Hide
                                                                             | ContextMenuActionType.Delete;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        public CoordinateSystem2D? CoordinateSystem { get; set; }

        public TorsionProbesOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.TorsionProbe,
                   System.Drawing.Color.Red, System.Drawing.Color.Red)
        {
        }

        public void SetCoordinateSystem(CoordinateSystem2D coordinateSystem) =>
            CoordinateSystem = coordinateSystem;

        /// <summary>
        /// Both width markers of each middle marker receive the same WidthTemplateSize, so the two
        /// sides of a probe stay equal.
        /// </summary>
        protected override void UpdateWidthTemplateSize()
        {
            foreach (OpenGLCanvas2DProps.Components.MarkerLine ml in Overlay.Lines)
            {
                ml.MiddleMarker.FirstWidthMarker.TemplateSize = WidthTemplateSize;
                ml.MiddleMarker.SecondWidthMarker.TemplateSize = WidthTemplateSize;
            }
        }

        public override void UpdateRenderables()
        {
            ReferenceTorsionProbe[] dataPx = RefDataPx.GetTorsionProbes();
            ILine[]? lines = TrackedDataPxOrMm?.GetRenderableTorsionProbes();
            // Without tracked data the method returns before UpdateLines, so neither the lines nor
            // their labels are touched. The caliper and force-gauge overlays pass the null on to
            // UpdateLines instead.
            if (lines == null)
                return;

            UpdateLines(dataPx, lines);

            // Relies on dataPx, lines and Overlay.Lines sharing indices, so that entry i of each
            // describes the same probe.
            for (int i = 0; i < lines.Length; i++)
            {
                ReferenceTorsionProbe probe = dataPx[i];
                OpenGLCanvas2DProps.Components.MarkerLine markerLine = Overlay.Lines[i];
                markerLine.EndsWithArrow = true;
                markerLine.AlwaysShowLabels = true;

                // Single() demands exactly one Arc1 unit and one Arc2 unit per probe name and
                // throws otherwise.
                PrimitiveGraphDataUnit arc1 = GraphDataMm
                                              .GetPrimitiveGraphDataUnits(probe.Name,
                                                                          GraphDataValueType.Arc1)
                                              .Single();
                PrimitiveGraphDataUnit arc2 = GraphDataMm
                                              .GetPrimitiveGraphDataUnits(probe.Name,
                                                                          GraphDataValueType.Arc2)
                                              .Single();
                // A null value skips the assignment, so that marker keeps whatever Info text it
                // already had.
                if (arc1.DataValue != null)
                    markerLine.StartMarker.Info = arc1.DataValue.Value.ToStringInUi() + " deg."; // sic: don't localize

                if (arc2.DataValue != null)
                    markerLine.EndMarker.Info = arc2.DataValue.Value.ToStringInUi() + " deg."; // sic: don't localize
            }
        }

        protected override void ShowUpdatedContextMenu(int markerLineIndex, System.Drawing.PointF imageLocation)
        {
            ReferenceTorsionProbe[] allTorsionProbes = RefDataPx.GetTorsionProbes();

            // A too-large index becomes ArgumentOutOfRangeException before the array is accessed.
            if (markerLineIndex >= allTorsionProbes.Length)
                throw new ArgumentOutOfRangeException(nameof(markerLineIndex));

            ReferenceTorsionProbe torsionProbe = allTorsionProbes[markerLineIndex];

            Controls.ContextMenus.ContextMenuActionType checkedActionTypes =
                Controls.ContextMenus.ContextMenuActionType.None;
            // When manipulation is disabled, at most the ReadOnly flag stays enabled and every
            // value field is off.
            Controls.ContextMenus.ContextMenuActionType enabledActionTypes = ManipulationEnabled
                                                                                 ? ~Controls.ContextMenus
                                                                                     .ContextMenuActionType.None
                                                                                 : ~Controls.ContextMenus
                                                                                     .ContextMenuActionType.None
                                                                                   & Controls.ContextMenus
                                                                                       .ContextMenuActionType
                                                                                       .ReadOnly;
            Controls.ContextMenus.ContextMenuValueType enabledValueTypes = ManipulationEnabled
                                                                               ? ~Controls.ContextMenus
                                                                                   .ContextMenuValueType.None
                                                                               : Controls.ContextMenus
                                                                                   .ContextMenuValueType.None;

            // Starting from None, the checked set is whatever CheckAlignmentTypes returns for the
            // probe's line.
            checkedActionTypes = CheckAlignmentTypes(checkedActionTypes, torsionProbe.Line);

            // FullyPinDuringCalculation stays enabled only for a valid line.
            if (!torsionProbe.Line.IsValid)
                enabledActionTypes &= ~Controls.ContextMenus.ContextMenuActionType.FullyPinDuringCalculation;

            PrimitivesOverlayContextMenu contextMenu =
                GetOrCreateContextMenu(torsionProbe.SupportedGraphDataValueTypes2D,
                                       torsionProbe.SupportedGraphDataValueTypes3D);
            // The diameter box, if the menu has one, shows the probe's DiameterMm value.
            contextMenu.GetComboBoxOrNull(ContextMenuValueType.Diameter)?.Text =
                torsionProbe.DiameterMm.ToStringInUi();

            contextMenu.Show(markerLineIndex, torsionProbe.Name, [], enabledValueTypes, enabledActionTypes,
                             checkedActionTypes, Is2D, torsionProbe.IsDecorator, imageLocation);
        }
    }
}
