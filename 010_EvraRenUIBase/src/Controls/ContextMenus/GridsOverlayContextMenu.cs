/*
 * Defines flag masks that group context-menu value and action types, a list of graph data types,
 * and the context menu for grid overlays. The constructor builds every item once. Show then adapts
 * the menu to one polygonal area and opens it. It titles the menu with the area's name and keeps
 * only the value types that have a global range and are supported in the current 2D or 3D mode. It
 * hides submenus left with no available item, fills the displayed-value combo and mirrors the
 * area's hide flags into check marks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.ContextMenus
{
    /// <summary>
    /// Masks are built with bitwise OR, so one value can be tested against several menu types at
    /// once.
    /// </summary>
    public static class ContextMenuTypeExtensions
    {
        public const ContextMenuValueType RestrictedValueTypes =
            ContextMenuValueType.CrossSectionArea;

        public const ContextMenuActionType RestrictedActionTypes =
            ContextMenuActionType.CrossSectionAreaCalculator |
            ContextMenuActionType.StartPointFixed |
            ContextMenuActionType.EndPointFixed |
            ContextMenuActionType.ConvertToRigid |
            ContextMenuActionType.ConvertToPoint |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.ConvertToNeckGauge |
            ContextMenuActionType.Hide;

        /// <summary>
        /// Holds the same conversion flags as RestrictedActionTypes, without the calculator,
        /// fixed-point and Hide entries.
        /// </summary>
        public const ContextMenuActionType AllConversions =
            ContextMenuActionType.ConvertToRigid |
            ContextMenuActionType.ConvertToPoint |
            ContextMenuActionType.ConvertToPoints |
            ContextMenuActionType.ConvertToLine |
            ContextMenuActionType.ConvertToChain |
            ContextMenuActionType.ConvertToPolyline |
            ContextMenuActionType.ConvertToNeckGauge;

        /// <summary>
        /// Declared static readonly rather than const because C# does not allow array constants.
        /// </summary>
        public static readonly GraphDataValueType[] NonRestrictedGraphDataTypes = [
            GraphDataValueType.SpatialSignificance,
			GraphDataValueType.TotalSpatialSignificance,
			GraphDataValueType.TestedBy,
			GraphDataValueType.TestedByRejected,
			GraphDataValueType.SubsetLevel,
			GraphDataValueType.SetPercentile,
			GraphDataValueType.SetDeviation,
			GraphDataValueType.SetVariance,
			GraphDataValueType.GlobalLevel,
			GraphDataValueType.GlobalVariance,
			GraphDataValueType.InformationDensity,
			GraphDataValueType.InformationDensityAdjusted
		];
    }

    #region GridsOverlayContextMenu class

    public class GridsOverlayContextMenu : PrimitivesOverlayMenuBase
	{
		#region GridsOverlayContextMenu() constructor

		/// <summary>
		/// Builds one menu item for every graph value type that is not obsolete and has a unit, then selectors,
		/// combo boxes and display toggles; visibility is settled later in Show.
		/// </summary>
		public GridsOverlayContextMenu(PrimitiveType primitiveType, OpenGLCanvas2D glCanvas, ReferenceTrackedData referenceDataPx)
			: base(primitiveType, glCanvas, referenceDataPx)
		{
			// Enum.GetValues orders values by their unsigned magnitude, so Skip(1) removes None
			// only while None has the lowest underlying value.
			GraphDataValueType[] graphDataTypes =
				Enum.GetValues(typeof(GraphDataValueType)).Cast<GraphDataValueType>()
					.Skip(1) // First item is GraphDataValueType.None
					.Where(item => !item.IsEnumObsolete() && item.HasUnit())
					.ToArray();

			// One list: the submenus group the probes' kinds, which are not the grid's.
			AddNewGraphDataMenuItems(graphDataTypes, Items);
			AddNewSeparator();
			AddNewMenuItems((GraphDataSelectorType.VectorColorMap | GraphDataSelectorType.GridScalar | GraphDataSelectorType.VectorGlobal | GraphDataSelectorType.StatsGlobal | GraphDataSelectorType.StatsSubset));
			AddNewSeparator();
			AddNewLabeledComboBox(ContextMenuValueType.DisplayedValue, false, false);
			AddNewLabeledComboBox(ContextMenuValueType.ScaleMinimum, true, false);
			AddNewLabeledComboBox(ContextMenuValueType.ScaleMaximum, true, false);
			AddNewSeparator();
			// Of these toggles, Show sets the checked state only for GridPointsHidden and
			// VectorsHidden.
			AddNewMenuItems(ContextMenuActionType.ColorMapHidden | ContextMenuActionType.GridPointsHidden | ContextMenuActionType.VectorsHidden | ContextMenuActionType.ShowGlobalRange | ContextMenuActionType.ShowLocalRange);
		}
		#endregion

		#region GridsOverlayContextMenu public methods

		public void Show(ReferencePolygonalArea referenceInfo, bool is2D, PointF imageLocation)
		{
			EditableTitleTxtBox.Text = referenceInfo.Name;

			// For example, if the area has ranges for types A, B and C, and C is an unsupported
			// tensor type in this mode, only A and B remain visible.
			var valueTypes = referenceInfo.GlobalRanges.GetValueTypes();
			var invalid = AggregatedEnumMenuBase.GetNotSupportedTensorTypes(is2D);
			var visibleTypes = valueTypes.Except(invalid).ToArray();

			// Every item found for this enum type must carry a GraphDataValueType in its Tag, or
			// the cast throws.
			GetMenuItems(typeof(GraphDataValueType)).ForEach(item => item.Visible = visibleTypes.Contains((GraphDataValueType)item.Tag!));
			// Available is read instead of Visible because Visible reports false while the menu is
			// not yet shown. Available reflects the states just set on the line above, so this
			// line must come after it.
			GetMenuItems(typeof(ContextMenuGraphDataSubmenuType)).ForEach(subMenu => subMenu.Visible = subMenu.DropDownItems.Cast<ToolStripMenuItem>().Any(item => item.Available));

			// VectorValueDetail can still appear as a menu item but is never offered in the
			// displayed-value combo.
			var displayedTypes = visibleTypes.Except([GraphDataValueType.VectorValueDetail]).ToArray();

			UpdateDisplayedValueItems(displayedTypes, referenceInfo.DisplayedDataType, ContextMenuValueType.DisplayedValue);

			// The constructor added both toggles, so the lookups are expected to find them.
			GetMenuItemOrNull(ContextMenuActionType.GridPointsHidden)!.Checked = referenceInfo.HideGridPoints;
			GetMenuItemOrNull(ContextMenuActionType.VectorsHidden)!.Checked = referenceInfo.HideVectors;
			// Opening comes last so that the menu appears with its items already settled.
			Show(imageLocation);
		}
		#endregion
	}

	#endregion
}
