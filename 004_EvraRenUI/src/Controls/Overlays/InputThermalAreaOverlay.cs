/*
 * Builds the context menu and the rendering for thermal grid-area polygons, on top of
 * AggregatedPolygonsOverlayBase, following the same steps as the plain grid-area overlay but
 * reading the thermal grid area from RefDataPx. The overlay declares its allowed value fields and
 * actions. ShowUpdatedContextMenu converts the area's flags into included, enabled and editable
 * masks, fills the grid spacing, tensor type and material constant fields, and shows the menu.
 * UpdateRenderables draws the thermal area and sets it transparent while manipulation is off.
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
    internal sealed class InputThermalAreaOverlay : AggregatedPolygonsOverlayBase
    {
        public InputThermalAreaOverlay(OpenGLCanvas2D glCanvas)
            : base(glCanvas, PrimitiveType.ThermalGridArea, Color.Blue, Color.Red)
        {
        }

        /// <summary>
        /// The same value fields are offered in 2D and 3D, both taken from
        /// ContextMenuValueTypes2DAnd3D.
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
        /// Throws InvalidOperationException when either the thermal grid area or the polygon at
        /// polygonIndex is missing.
        /// </summary>
        protected override void ShowUpdatedContextMenu(int polygonIndex, PointF imageLocation)
        {
            ReferenceThermalGridArea referenceArea = RefDataPx.GetThermalGridArea();
            PolygonComponent polygon = RefDataPx.PolygonalAreaModifier.GetOrNull(PrimitiveType, polygonIndex);
            if (referenceArea == null || polygon == null)
            {
                throw new InvalidOperationException("Thermal Grid area not found!");
            }

            // Starts empty and gains one action bit for each flag set on the thermal area.
            ContextMenuActionType includeActionType = ContextMenuActionType.None;
            // Casting -1 turns on every bit of the flags enum, so enabled manipulation starts with
            // all actions and inputs enabled; without it both masks are None.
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

            // True only for indices that also address an entry in IncludedPolygons. Each
            // IncludedPolygons[polygonIndex] read below checks this first, to stay inside the
            // list.
            bool enableGridPoints = polygonIndex < referenceArea.IncludedPolygons.Count;
            // This non-short-circuit OR is false only for independent sectors with an index past
            // the included list. Example: 2 included polygons, SectorsIndependent true and
            // polygonIndex 2 give isGridlocked false.
            bool isGridlocked = !referenceArea.SectorsIndependent | enableGridPoints;

            if (!isGridlocked)
            {
                // Removes the grid spacing and tensor type bits, so those fields are not editable
                // for a polygon without its own entry.
                primitivesInputType &= ~(ContextMenuValueType.GridSpacing | ContextMenuValueType.TensorType);
            }

            // Requests a menu with a tensor type selection. The TensorType controls below are
            // still null-checked.
            PrimitivesOverlayContextMenu contextMenu = GetOrCreateContextMenu(
                referenceArea.SupportedGraphDataValueTypes2D,
                referenceArea.SupportedGraphDataValueTypes3D,
                PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection);

            // The sector title needs both independent sectors and an included entry. Otherwise the
            // title is reset to empty, so no title from an earlier call remains.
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
                // The label is reset to its base text before the suffix is appended, so repeated
                // openings do not add the suffix again and again.
                gridDensityLabel.Text = UIBaseResources.gridSpacing + ":";
                // Grid spacing is hidden while the grid points are user defined.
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
                    // Selects the description string of the polygon's tensor type rather than the
                    // enum value.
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
                // Both material constants come from the shared constant provider, so they are the
                // same for every polygon. They are formatted with the current culture.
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
                // SectorsIndependent and PreviewMesh are never visible together: user-defined grid
                // points show only PreviewMesh.
                sectorsIndependentItem.Visible = !referenceArea.UserDefinedGridPoints;
            }
            var generateUserDefined = contextMenu.GetMenuItemOrNull(ContextMenuActionType.PreviewMesh);
            if (generateUserDefined != null)
            {
                generateUserDefined.Visible = referenceArea.UserDefinedGridPoints;
            }

            // The graph data value array is empty. The boolean before the location is true when
            // the polygon's GridDataIndex differs from the thermal area's.
            contextMenu.Show(
                polygonIndex,
                referenceArea.Name,
                new GraphDataValueType[] 
                {
                },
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
                // Transparency is switched on when manipulation is disabled and is not switched
                // back here.
                SetTransparency(true);
            }
            // The thermal grid area is fetched twice, and the same object is passed as both
            // arguments.
            UpdateRenderables(RefDataPx.GetThermalGridArea(), RefDataPx.GetThermalGridArea());
        }
    }
}
