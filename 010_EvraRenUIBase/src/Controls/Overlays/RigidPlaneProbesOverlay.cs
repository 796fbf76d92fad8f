/*
 * Maintains the overlay for rigid plane probes: it draws them in rosy brown through the shared
 * single-probe rendering. In 2D the context menu offers conversion to a point probe, hide and
 * delete; in 3D it offers no actions, and neither mode offers editable values. The menu is built
 * from the probe's supported 2D and 3D value types, and its masks follow ManipulationEnabled.
 * UpdateRenderables passes the reference rigid plane probes and their tracked renderables to
 * UpdateProbes.
 */
using System;
using System.Drawing;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public sealed class RigidPlaneProbesOverlay : SingleProbesOverlayBase
    {
        public RigidPlaneProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.RigidPlaneProbe, Color.RosyBrown)
        {
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.None;

        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.ConvertToPoint | ContextMenuActionType.Hide | ContextMenuActionType.Delete;

        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation)
        {
            var refProbes = RefDataPx.GetRigidPlaneProbes();
            if (probeIndex >= refProbes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(probeIndex));
            }

            var currentProbe = refProbes[probeIndex];

            var disabledActions = ContextMenuActionType.None;
            var disabledOptions = (ContextMenuActionType)(ManipulationEnabled ? ~0L : 1L << 33);
            // The read-only mask is all bits (~0) while manipulation is enabled and zero
            // otherwise.
            var disabledReadonlyOptions = (ContextMenuValueType)(ManipulationEnabled ? ~0 : 0);

            var contextMenu = GetOrCreateContextMenu(
                currentProbe.SupportedGraphDataValueTypes2D,
                currentProbe.SupportedGraphDataValueTypes3D);

            contextMenu.Show(probeIndex, currentProbe.Name, Array.Empty<GraphDataValueType>(), disabledReadonlyOptions, disabledOptions, disabledActions, Is2D, currentProbe.IsDecorator, imageLocation);
        }

        public override void UpdateRenderables()
        {
            UpdateProbes(RefDataPx.GetRigidPlaneProbes(), TrackedDataPxOrMm?.GetRenderableRigidPlaneProbes());
        }
    }
}
