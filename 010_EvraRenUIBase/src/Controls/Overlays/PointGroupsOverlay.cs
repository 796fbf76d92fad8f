/*
 * Draws reference point groups on the OpenGL canvas as anchored markers, with one main marker per
 * group and one anchor per point, and lets the user enter, move and delete them and open menus on
 * them. Mouse-down and mouse-move on the canvas handle entry of a new group, while the overlay's
 * marker-selected and marker-moved events handle edits of groups already shown. All of these write
 * through RefDataPx rather than changing markers directly. UpdateRenderables rebuilds the markers
 * from RefDataPx's point groups, paired by index with the tracked renderable groups, and
 * ManipulationEnabled and Is2D decide colors, labels and the displacement text.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;
using Point = System.Drawing.Point;

namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    /// Visualize point groups on the canvas of the given glCanvas. This includes:
    /// 1. Markers at the position of the point groups. Only one marker is visible if they overlap.
    /// 2. Markers around the probe, visualizing the points in the groups.
    /// 3. Visualizing the selection of a point group
    /// </summary>
    public class PointGroupsOverlay : PrimitivesOverlayBase<AnchoredMarkersOverlay>
    {
        /// <summary>
        /// Color for anchors whose estimate is missing or invalid during 3D manipulation.
        /// </summary>
        private static readonly Color NotFoundProbeColor = Color.DarkRed;
        /// <summary>
        /// Color for anchors of a group whose position is invalid while manipulation is off.
        /// </summary>
        private static readonly Color OrphanedProbeColor = Color.DarkGray;


        public PointGroupsOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.PointGroup)
        {
            // Canvas events drive entry of new groups; the overlay marker events below drive
            // editing of groups already shown.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;

            // specific stuff
            Overlay.MarkerSelected += Overlay_MarkerSelected;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
        }
        
        protected override ContextMenuValueType ContextMenuValueTypes2D
        {
            get { return ContextMenuValueType.None; }
        }

        protected override ContextMenuValueType ContextMenuValueTypes3D
        {
            get { return ContextMenuValueType.None; }
        }

        /// <summary>
        /// The same set of actions is offered in both 2D and 3D views.
        /// </summary>
        private static ContextMenuActionType ContextMenuActionTypes
        {
            get
            {
                return
                    ContextMenuActionType.PointsIndependent |
                    ContextMenuActionType.ConvertToPoint |
                    ContextMenuActionType.ConvertToPoints |
                    ContextMenuActionType.Hide |
                    ContextMenuActionType.Delete;
            }
        }

        protected override ContextMenuActionType ContextMenuActionTypes2D
        {
            get { return ContextMenuActionTypes; }
        }

        protected override ContextMenuActionType ContextMenuActionTypes3D
        {
            get { return ContextMenuActionTypes; }
        }

        protected override AnchoredMarkersOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new AnchoredMarkersOverlay(glCanvas, false);
        }


        public override void RefreshTemplateEvalutions()
        {
            // Nothing is evaluated while manipulation is off or before a template size exists.
            if (!ManipulationEnabled || TemplateSize.IsEmpty)
                return;

            // update renderables
            foreach (var anchoredMarker in Overlay.AnchoredMarkers)
            {
                // AnchorLines.Count serves as the anchor count, so every anchor the marker indexes
                // gets its template color.
                for (int i = 0; i < anchoredMarker.AnchorLines.Count; i++)
                {
                    anchoredMarker[i].TemplateColor = EvaluateMarkerTemplate(anchoredMarker[i].Position, false);
                }
            }
        }

        public override void RefreshWidthTemplateEvalutions()
        {
        }

        protected override void UpdateTemplateSize()
        {
            foreach (var marker in Overlay.AnchoredMarkers)
            {
                for (int i = 0; i < marker.AnchorLines.Count; i++)
                {
                    // Every anchor of every marker gets the same template size.
                    marker[i].TemplateSize = TemplateSize;
                }
            }
        }

        protected override void UpdateWidthTemplateSize()
        {
        }


        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            // only if point group entry is active
            if (!(e.Button == MouseButtons.Left && PrimitiveEntryActive))
                return;

            // convert location to image space
            PointF imagePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
            var imagePointMm = ConvertMmToPxIfNeeded((DoublePoint)imagePoint);

            // if we are not yet entering a primitive we start entering one else we add a point to the group being entered.
            if (!RefDataPx.EnteringPrimitive)
            {
                // The first click creates a group holding two copies of the clicked point; the
                // mouse-move handler then keeps updating the point addressed by index -1 as the
                // cursor moves.
                ReferencePrimitiveBase primitive = ReferencePrimitiveBase.Create(PrimitiveType, new DoublePoint[] { imagePointMm, imagePointMm });
                // Entry mode is switched on only if the primitive was accepted, so after a
                // rejected add the next click tries again.
                if (RefDataPx.AddPrimitive(primitive))
                    RefDataPx.EnteringPrimitive = true;
            }
            else
            {
                // Add an additional point to the group being entered
                RefDataPx.PointGroupModifier.AddPoint(-1, imagePointMm);
            }
        }

        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Points move only while a group is being entered, so hovering after entry has ended
            // changes nothing.
            if (PrimitiveEntryActive && RefDataPx.EnteringPrimitive)
            {
                // convert location to image space
                PointF imagePoint = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                var imagePointMm = ConvertMmToPxIfNeeded((DoublePoint)imagePoint);
                // Main markers overlay has -1 groupIndex
                RefDataPx.PointGroupModifier.ChangePoint(-1, -1, imagePointMm);
            }
        }

        private void Overlay_MarkerSelected(object sender, AnchoredMarkerSelectedEventArgs e)
        {
            // ModifierKeys must equal Shift exactly, so Shift held with Ctrl or Alt does not
            // delete.
            if (e.Button == MouseButtons.Left && ManipulationEnabled && Control.ModifierKeys == Keys.Shift)
            {
                // A negative anchor id removes the whole group; any other id removes only that
                // point from the group.
                if (e.AnchorId < 0)
                {
                    RefDataPx.RemovePrimitive(PrimitiveType, e.MarkerId);
                }
                else
                {
                    RefDataPx.PointGroupModifier.RemovePoint(e.MarkerId, e.AnchorId);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click opens the menu whether or not manipulation is enabled;
                // ManipulationEnabled only limits the actions it offers.
                ShowUpdatedContextMenu(e.MarkerId, e.Location);
            }
        }

        /// <summary>
        /// Dragging the main marker moves the group's probe, and dragging an anchor moves that
        /// single point; both positions pass through ConvertMmToPxIfNeeded first.
        /// </summary>
        private void Overlay_MarkerMoved(object sender, AnchoredMarkerChangedEventArgs e)
        {
            // Main marker has a negative anchor id
            if (e.AnchorId < 0)
                RefDataPx.ChangeProbe(PrimitiveType, e.MarkerId, ConvertMmToPxIfNeeded(e.MarkerPosition));
            else
                RefDataPx.PointGroupModifier.ChangePoint(e.MarkerId, e.AnchorId, ConvertMmToPxIfNeeded(e.AnchorPosition));
        }


        protected override void ShowUpdatedContextMenu(int pointGroupIndex, PointF imageLocation)
        {
            ReferencePointGroup[] pointGroups = RefDataPx.GetPointGroups();

            // An index at or beyond the number of groups, for example 3 when there are 3 groups,
            // throws ArgumentOutOfRangeException.
            if (pointGroupIndex >= pointGroups.Length)
                throw new ArgumentOutOfRangeException(nameof(pointGroupIndex));

            ReferencePointGroup pointGroup = pointGroups[pointGroupIndex];

            var actionType = ContextMenuActionType.None;
            // With manipulation on, -1 sets every bit, so all actions and value types are
            // available. With it off, a fixed mask limits the actions and no value types are
            // offered.
            var availableActionTypes = (ContextMenuActionType)(ManipulationEnabled ? -1L : 8589936640L);
            var valueType = (ContextMenuValueType)(ManipulationEnabled ? -1 : 0);

            // The current-state flags start empty and gain PointsIndependent only when the group
            // has it; the menu receives them as actionType.
            if (pointGroup.ArePointsIndependent)
                actionType |= ContextMenuActionType.PointsIndependent;

            // can only convert points to rois if all points are valid
            if (pointGroup.Points.Any(pt => !pt.IsValid))
                availableActionTypes &= ~ContextMenuActionType.ConvertToRoi;

            // The menu is fetched for the group's supported 2D and 3D graph data types and shown
            // with an empty list of graph values.
            GetOrCreateContextMenu(pointGroup.SupportedGraphDataValueTypes2D, pointGroup.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None)
                .Show(
                    pointGroupIndex,
                    pointGroup.Name,
                    new GraphDataValueType[0],
                    valueType,
                    availableActionTypes,
                    actionType,
                    Is2D,
                    pointGroup.IsDecorator,
                    imageLocation);
        }

        public override void UpdateRenderables()
        {
            var pointGroups = RefDataPx.GetPointGroups();

            // get rendered point groups for drawing on canvas
            var renderablePointGroups = TrackedDataPxOrMm?.GetRenderablePointGroups();

            if (renderablePointGroups == null)
                return;

            // pointGroups is indexed with the same i as the renderable groups, so both arrays must
            // line up by index, and pointGroups must be at least as long.
            for (int i = 0; i < renderablePointGroups.Length; i++)
            {
                ReferencePointGroup pointGroup = pointGroups[i];
                IPointGroup renderablePointGroup = renderablePointGroups[i];

                // Markers are reused by index, and markers beyond the current count are trimmed
                // after the loop.
                var anchoredMarker = Overlay.AnchoredMarkers.AddOrModify(i);
                anchoredMarker.Name = pointGroup.Name;
                anchoredMarker.Position = renderablePointGroup.Position;
                // The main marker is hidden when the group position is invalid or the group is
                // hidden.
                anchoredMarker.MainMarker.IsEnabled = renderablePointGroup.Position.IsValid && !pointGroup.IsHidden;

                // The anchor count follows the renderable point count, so 4 points give anchors 0
                // to 3.
                anchoredMarker.ChangeAnchors(renderablePointGroup.Points.Count);
                for (int ai = 0; ai < renderablePointGroup.Points.Count; ai++)
                {
                    var anchor = anchoredMarker[ai];
                    var point = renderablePointGroup.Points[ai];

                    // A point always counts as found in 2D or without manipulation; in 3D with
                    // manipulation it needs a non-null, valid estimate at the same index.
                    var pointFound = Is2D || !ManipulationEnabled || (pointGroup.Estimates[ai] != null && pointGroup.Estimates[ai].Value.IsValid);

                    anchor.Position = point;
                    anchor.IsEnabled = point.IsValid && !pointGroup.IsHidden;
                    // Labels appear only for independent points; otherwise the name is blank.
                    anchor.Name = pointGroup.ArePointsIndependent ? StringExtensions.GenerateLabelFromId(ai) : string.Empty;
                    anchor.Info = string.Empty;

                    // A decorator group in 3D manipulation shows "~" instead of "??", even for a
                    // point that was not found.
                    if (!Is2D && ManipulationEnabled && pointGroup.IsDecorator)
                    {
                        anchor.Info = "~";
                    }
                    else if (!pointFound)
                    {
                        anchor.Info = "??";
                    }

                    // Example: with manipulation off and an invalid position the anchor is grey,
                    // and with manipulation on and a missing estimate it is dark red.
                    if (ManipulationEnabled || renderablePointGroup.Position.IsValid)
                    {
                        anchor.MarkerColor = pointFound ? AnchoredMarker.DefaultMainColor : NotFoundProbeColor;
                    }
                    else
                    {
                        anchor.MarkerColor = OrphanedProbeColor;
                    }
                }

                // show displacement
                anchoredMarker.Info = string.Empty;
                // Displacement text is shown only in 2D with manipulation, from the first
                // Displacement and Displacement2 units for the group's name.
                if (ManipulationEnabled && Is2D)
                {
                    PrimitiveGraphDataUnit graphX = GraphDataMm
                        .GetPrimitiveGraphDataUnits(pointGroup.Name, GraphDataValueType.Displacement)
                        .FirstOrDefault();
                    PrimitiveGraphDataUnit graphY = GraphDataMm
                        .GetPrimitiveGraphDataUnits(pointGroup.Name, GraphDataValueType.Displacement2)
                        .FirstOrDefault();

                    double? dx = graphX?.DataValue;
                    double? dy = graphY?.DataValue;

                    // Both values must exist. With only dx the text stays empty, and with dx 0.5
                    // and dy -1.2 it reads like "0.5; -1.2 mm" in UI number format.
                    if (dx != null && dy != null)
                        anchoredMarker.Info = $"{dx.Value.ToStringInUi()}; {dy.Value.ToStringInUi()} mm";
                }
            }

            // Drops markers left from an earlier call with more groups, for example trimming 5
            // markers to 3 when 3 groups remain.
            Overlay.AnchoredMarkers.TrimExcess(renderablePointGroups.Length);
        }
    }
}
