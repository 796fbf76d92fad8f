/*
 * Builds the context menu and the rendering for PIV field polygons, with a smaller menu than the
 * grid-area overlays: a single grid spacing field, no tensor type selection and no preview mesh
 * action. ShowUpdatedContextMenu reads the PIV field and the clicked polygon, maps the field's
 * flags onto the included action mask, fills the grid spacing combo box for polygons that have an
 * entry in IncludedPolygons, and shows the menu. UpdateRenderables draws the field, transparent
 * while manipulation is off. The file also holds an event-args type that carries a single
 * zero-value index.
 */
using System;
using System.Drawing;

using OpenGLCanvas2DLib;

using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Properties;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;
using EvraRen.UI.Base.Properties;

namespace EvraRen.UI.Controls.Overlays
{
    internal sealed class InputFieldOverlay : AggregatedPolygonsOverlayBase
    {
        public InputFieldOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.PivField, Color.Green, Color.Empty)
        {
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.GridSpacing;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.GridSpacing;

        protected override ContextMenuActionType ContextMenuActionTypes
        {
            get
            {
                return ContextMenuActionType.SectorsIndependent
                    | ContextMenuActionType.FillHoles
                    | ContextMenuActionType.ColorMapHidden
                    | ContextMenuActionType.GridPointsHidden
                    | ContextMenuActionType.VectorsHidden;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when either the PIV field or the polygon at
        /// polygonIndex is missing.
        /// </summary>
        protected override void ShowUpdatedContextMenu(int polygonIndex, PointF imageLocation)
        {
            ReferencePivField referenceArea = RefDataPx.GetPivField();
            PolygonComponent polygon = RefDataPx.PolygonalAreaModifier.GetOrNull(PrimitiveType, polygonIndex);
            if (referenceArea == null || polygon == null)
            {
                throw new InvalidOperationException("PIV field not found!");
            }

            ContextMenuActionType includeActionType = ContextMenuActionType.None;
            // A cast of -1 sets every bit, so manipulation enables all actions and inputs; without
            // manipulation both masks are None.
            ContextMenuActionType enableActionType = ManipulationEnabled ? (ContextMenuActionType)(-1) : ContextMenuActionType.None;
            ContextMenuValueType primitivesInputType = ManipulationEnabled ? (ContextMenuValueType)(-1) : ContextMenuValueType.None;

            // Each set flag on the field adds its action bit to the included mask; unset flags add
            // nothing.
            if (referenceArea.SectorsIndependent)
            {
                includeActionType |= ContextMenuActionType.SectorsIndependent;
            }

            if (referenceArea.HideColorMap)
            {
                includeActionType |= ContextMenuActionType.ColorMapHidden;
            }
            if (referenceArea.HideGridPoints)
            {
                includeActionType |= ContextMenuActionType.GridPointsHidden;
            }
            if (referenceArea.HideVectors)
            {
                includeActionType |= ContextMenuActionType.VectorsHidden;
            }
            if (referenceArea.FillHoles)
            {
                includeActionType |= ContextMenuActionType.FillHoles;
            }          

            // Only indices below the Count of IncludedPolygons have per-polygon settings. This
            // flag guards the IncludedPolygons[polygonIndex] read below.
            bool enableGridPoints = polygonIndex < referenceArea.IncludedPolygons.Count;
            // Requests a menu without tensor type selection. Unlike the grid-area overlays, the
            // input mask is not trimmed here, so grid spacing stays editable for any polygon when
            // manipulation is enabled.
            PrimitivesOverlayContextMenu contextMenu = GetOrCreateContextMenu(
                referenceArea.SupportedGraphDataValueTypes2D,
                referenceArea.SupportedGraphDataValueTypes3D,
                PrimitivesOverlayContextMenuFlags.None);

            // The title depends only on SectorsIndependent, so a polygon past the included list
            // still gets a sector title. Otherwise the title is set to empty so an earlier one
            // does not remain.
            if (referenceArea.SectorsIndependent)
            {
                string polygonDetailsTitle = UIBaseResources.sectorStr + " " + polygonIndex.GenerateLabelFromId();
                contextMenu.SetOptionalTitleDescriptionIfAble(polygonDetailsTitle);
            }
            else
            {
                contextMenu.SetOptionalTitleDescriptionIfAble(string.Empty);
            }

            var gridDensityLabel = contextMenu.GetLabelOrNull(ContextMenuValueType.GridSpacing);
            if (gridDensityLabel != null)
            {
                // Only the visibility is set; the label text is left as the menu holds it.
                gridDensityLabel.Visible = !referenceArea.UserDefinedGridPoints;
            }
            var gridDensityComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.GridSpacing);
            if (gridDensityComboBox != null && enableGridPoints)
            {
                // Shows this polygon's own GridDensity, hidden together with its label when the
                // grid points are user defined.
                gridDensityComboBox.Text = referenceArea.IncludedPolygons[polygonIndex].GridDensity.ToString();
                gridDensityComboBox.Visible = !referenceArea.UserDefinedGridPoints;
            }

            // No graph data value types are passed. The boolean is true when the polygon's
            // GridDataIndex differs from the field's.
            contextMenu.Show(
                polygonIndex,
                referenceArea.Name,
                new GraphDataValueType[] { },
                primitivesInputType,
                enableActionType,
                includeActionType,
                Is2D,
                referenceArea.GridDataIndex != polygon.GridDataIndex,
                imageLocation);
        }

        public override void UpdateRenderables()
        {
            if (!ManipulationEnabled)
            {
                // Transparency is only ever switched on here, when manipulation is disabled.
                SetTransparency(true);
            }
            // The PIV field is fetched twice, and the same object is passed as both arguments.
            UpdateRenderables(RefDataPx.GetPivField(), RefDataPx.GetPivField());
        }
    }

    /// <summary>
    /// Immutable event data: the index is set once in the constructor and exposed read-only.
    /// </summary>
    public class ZeroValueIndexChangedEventArgs : EventArgs
    {
        public ZeroValueIndexChangedEventArgs(int zeroValueIndex)
        {
            ZeroValueIndex = zeroValueIndex;
        }

        public int ZeroValueIndex { get; }
    }
}
