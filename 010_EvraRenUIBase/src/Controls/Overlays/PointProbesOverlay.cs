/*
 * Maintains the overlay for point probes: it draws them in lime green and builds their context
 * menu. The 2D menu offers a width value and actions to convert, hide or delete; the 3D menu
 * offers only hide and delete. The width markers of each composite marker follow the width
 * template size. When the menu opens, it is filled with the probe's current measured width and its
 * shown vector type. UpdateRenderables sends the reference point probes and their tracked
 * renderables through the shared UpdateProbes in the base class.
 */
using System;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class PointProbesOverlay : SingleProbesOverlayBase
    {
        public PointProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.PointProbe, Color.LimeGreen)
        {
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.Width;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.ConvertToRigid | ContextMenuActionType.Hide | ContextMenuActionType.Delete;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.Hide | ContextMenuActionType.Delete;

        protected override void UpdateWidthTemplateSize()
        {
            // The width template size is copied to both width markers of every composite marker,
            // hidden ones included.
            foreach (var item in Overlay.CompositeMarkers)
            {
                item.FirstWidthMarker.TemplateSize = WidthTemplateSize;
                item.SecondWidthMarker.TemplateSize = WidthTemplateSize;
            }
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            var refProbes = RefDataPx.GetPointProbes();
            if (probeIndex >= refProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(probeIndex));
            }

            var currentProbe = refProbes[probeIndex];

            var disabledActions = ContextMenuActionType.None;
            // Both masks depend on ManipulationEnabled. When manipulation is enabled, every bit is
            // set (~0).
            var disabledOptions = (ContextMenuActionType)(ManipulationEnabled ? ~0L : 1L << 33);
            var disabledReadonlyOptions = (ContextMenuValueType)(ManipulationEnabled ? ~0 : 1 << 16);

            // The Width bit is cleared from the read-only mask only for probes whose width is not
            // tracked.
            if (!currentProbe.IsWidthTracked)
            {
                disabledReadonlyOptions = disabledReadonlyOptions & ~ContextMenuValueType.Width;
            }

            var contextMenu = GetOrCreateContextMenu(
                currentProbe.SupportedGraphDataValueTypes2D,
                currentProbe.SupportedGraphDataValueTypes3D,
                PrimitivesOverlayContextMenuFlags.HasVectorSelection);

            // The width box is filled only in 2D. It takes the single WidthEuclidean value in
            // millimetres for this probe, or stays empty if there is none. SingleOrDefault throws
            // if the probe has more than one such value.
            var widthComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.Width);
            if (Is2D && widthComboBox != null)
            {
                var gd = GraphDataMm.GetPrimitiveGraphDataUnits(currentProbe.Name, GraphDataValueType.WidthEuclidean).SingleOrDefault();
                widthComboBox.Text = gd?.DataValue?.ToStringInUi() ?? string.Empty;
            }

            // Preselects the vector type the probe currently shows, matched by its description
            // text.
            var vectorComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.DisplayedVector);
            if (vectorComboBox != null)
            {
                vectorComboBox.SelectedItem = currentProbe.ShownVectorType.GetDescription();
            }

            contextMenu.Show(probeIndex, currentProbe.Name, Array.Empty<GraphDataValueType>(), disabledReadonlyOptions, disabledOptions, disabledActions, Is2D, currentProbe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            UpdateProbes(RefDataPx.GetPointProbes(), TrackedDataPxOrMm?.GetRenderablePointProbes());
        }
    }
}
