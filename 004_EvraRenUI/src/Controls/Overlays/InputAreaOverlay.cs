/*
 * Builds the right-click context menu and the rendering for grid-area polygons, on top of
 * AggregatedPolygonsOverlayBase. The overlay declares which value fields and actions its menu may
 * hold. ShowUpdatedContextMenu reads the grid area and the clicked polygon from RefDataPx, turns
 * the area's flags into the included, enabled and editable masks, fills the labels and combo
 * boxes, and shows the menu at the image location. UpdateRenderables draws the grid area and makes
 * it transparent while manipulation is off.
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
    internal sealed class InputAreaOverlay : AggregatedPolygonsOverlayBase
    {
        public InputAreaOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.GridArea, Color.Blue, Color.Red)
        {
        }

        /// <summary>
        /// 2D and 3D modes share one set of value fields, so a change to
        /// ContextMenuValueTypes2DAnd3D affects both.
        /// </summary>
        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueTypes2DAnd3D;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueTypes2DAnd3D;

        private ContextMenuValueType ContextMenuValueTypes2DAnd3D
        {
            get
            {
                return ContextMenuValueType.GridSpacing
                    | ContextMenuValueType.YoungsModulus
                    | ContextMenuValueType.PoissonRatio;
            }
        }

        protected override ContextMenuActionType ContextMenuActionTypes
        {
            get
            {
                return ContextMenuActionType.SectorsIndependent
                    | ContextMenuActionType.FillHoles
                    | ContextMenuActionType.ColorMapHidden
                    | ContextMenuActionType.GridPointsHidden
                    | ContextMenuActionType.VectorsHidden
                    | ContextMenuActionType.PreviewMesh;
            }
        }

        /// <summary>
        /// polygonIndex is the clicked polygon of this overlay's PrimitiveType. It throws
        /// InvalidOperationException when either the grid area or that polygon cannot be found,
        /// instead of showing a menu.
        /// </summary>
        protected override void ShowUpdatedContextMenu(int polygonIndex, PointF imageLocation)
        {
            ReferenceGridArea referenceArea = RefDataPx.GetGridArea();
            PolygonComponent polygon = RefDataPx.PolygonalAreaModifier.GetOrNull(PrimitiveType, polygonIndex);
            if (referenceArea == null || polygon == null)
            {
                throw new InvalidOperationException("Grid area not found!");
            }

            // Collects one bit per flag that is set on the grid area. For example,
            // SectorsIndependent and FillHoles both set give SectorsIndependent | FillHoles.
            ContextMenuActionType includeActionType = ContextMenuActionType.None;
            // Casting -1 to a flags enum sets every bit, so with manipulation enabled all actions
            // and all value inputs start enabled; otherwise both masks are None.
            ContextMenuActionType enableActionType = ManipulationEnabled ? (ContextMenuActionType)(-1) : ContextMenuActionType.None;
            ContextMenuValueType primitivesInputType = ManipulationEnabled ? (ContextMenuValueType)(-1) : ContextMenuValueType.None;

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

            // The polygon index is also used as an index into IncludedPolygons, so only indices
            // below its Count may read GridDensity or TensorType. Every
            // IncludedPolygons[polygonIndex] access below is guarded by this flag.
            bool enableGridPoints = polygonIndex < referenceArea.IncludedPolygons.Count;
            // This is a non-short-circuit OR of two bools, and it is false only when sectors are
            // independent and the index lies past the included polygons. Example:
            // SectorsIndependent true, 3 included polygons and polygonIndex 5 give
            // enableGridPoints false and isGridlocked false.
            bool isGridlocked = !referenceArea.SectorsIndependent | enableGridPoints;

            if (!isGridlocked)
            {
                // Clearing these two bits takes grid spacing and tensor type out of the editable
                // set for a polygon that has no entry of its own.
                primitivesInputType &= ~(ContextMenuValueType.GridSpacing | ContextMenuValueType.TensorType);
            }

            // Requests a menu with a tensor type selection. The TensorType label and combo box
            // below are still null-checked, so the code also runs if the menu lacks them.
            PrimitivesOverlayContextMenu contextMenu = GetOrCreateContextMenu(
                referenceArea.SupportedGraphDataValueTypes2D,
                referenceArea.SupportedGraphDataValueTypes3D,
                PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection);

            // The sector title appears only when each sector has its own settings and this polygon
            // has an entry. Otherwise it is set to empty, so a title from an earlier call on the
            // same menu object does not remain.
            if (referenceArea.SectorsIndependent && enableGridPoints)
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
                // The text is rebuilt from the resource string on every call before the suffix is
                // appended, so the "this sector only" suffix never piles up across repeated
                // openings.
                gridDensityLabel.Text = UIBaseResources.gridSpacing + ":";
                // Grid spacing is hidden whenever the grid points are user defined.
                gridDensityLabel.Visible = !referenceArea.UserDefinedGridPoints;
                if (enableGridPoints && referenceArea.SectorsIndependent)
                {
                    gridDensityLabel.Text += " " + UiStrings.thisSectorOnlyStr;
                }
            }
            var gridDensityComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.GridSpacing);
            if (gridDensityComboBox != null && enableGridPoints)
            {
                gridDensityComboBox.Text = isGridlocked ? referenceArea.IncludedPolygons[polygonIndex].GridDensity.ToString() : string.Empty;
                gridDensityComboBox.Visible = !referenceArea.UserDefinedGridPoints;
            }

            var tensorTypeLabel = contextMenu.GetLabelOrNull(ContextMenuValueType.TensorType);
            if (tensorTypeLabel != null)
            {
                tensorTypeLabel.Text = UIBaseResources.tensorType + ":";
                if (enableGridPoints && referenceArea.SectorsIndependent)
                {
                    tensorTypeLabel.Text += " " + UiStrings.thisSectorOnlyStr;
                }
            }
            var tensorTypeComboBox = contextMenu.GetComboBoxOrNull(ContextMenuValueType.TensorType);
            if (tensorTypeComboBox != null && enableGridPoints)
            {
                if (isGridlocked)
                {
                    // The selection is the description text of the polygon's tensor type, not the
                    // enum value itself.
                    tensorTypeComboBox.SelectedItem = referenceArea.IncludedPolygons[polygonIndex].TensorType.GetDescription();
                }
                else
                {
                    tensorTypeComboBox.Text = string.Empty;
                }
            }

            var constantsYoungsModulus = contextMenu.GetComboBoxOrNull(ContextMenuValueType.YoungsModulus);
            if (constantsYoungsModulus != null)
            {
                // Young's modulus and Poisson ratio come from the shared constant provider rather
                // than from the polygon, so every polygon shows the same two values. ToString
                // formats them with the current culture.
                constantsYoungsModulus.Text = RefDataPx.ConstantProvider.YoungsModulusMPa.ToString();
            }
            var constantsPoissonRatio = contextMenu.GetComboBoxOrNull(ContextMenuValueType.PoissonRatio);
            if (constantsPoissonRatio != null)
            {
                constantsPoissonRatio.Text = RefDataPx.ConstantProvider.PoissonRatio.ToString();
            }

            var sectorsIndependentItem = contextMenu.GetMenuItemOrNull(ContextMenuActionType.SectorsIndependent);
            if (sectorsIndependentItem != null)
            {
                // These two items have opposite visibility: user-defined grid points show only
                // PreviewMesh, and otherwise only SectorsIndependent is shown.
                sectorsIndependentItem.Visible = !referenceArea.UserDefinedGridPoints;
            }
            var generateUserDefined = contextMenu.GetMenuItemOrNull(ContextMenuActionType.PreviewMesh);
            if (generateUserDefined != null)
            {
                generateUserDefined.Visible = referenceArea.UserDefinedGridPoints;
            }

            // No graph data value types are passed. The boolean before the location is true when
            // the polygon's GridDataIndex differs from the area's.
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
            // Transparency is switched on when manipulation is disabled; this method does not
            // switch it back off when manipulation is enabled.
            if (!ManipulationEnabled)
            {
                SetTransparency(true);
            }
            // The grid area is fetched twice, and the same object is passed as both arguments.
            UpdateRenderables(RefDataPx.GetGridArea(), RefDataPx.GetGridArea());
        }
    }
}
