/*
 * Changes the display state of result grids and selected paths: colour scale ranges, selected grid
 * points, the displayed value type and the path list. Each method looks up the primitive by type
 * with index -1, through a lookup that throws if it is absent or lacks the needed interface. It
 * then updates the primitive and raises a change event. AddSelectedPath stays silent while a
 * primitive is being entered. Reset clears this state across all primitives at once and raises no
 * event.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class ResultingGridModifier : ReferenceDataModifierBase
    {
        internal ResultingGridModifier(IReferenceTrackedData referenceData) : base(referenceData) { }

        /// <summary>
        /// Range settings are kept per value type, so only the currently displayed type is
        /// affected.
        /// </summary>
        public void ChangeColorScale(PrimitiveType type, DataRangeType rangeType, RangeF range)
        {
            var resultGridPrimitive = GetPrimitive<IGridInfo>(type, -1);

            GraphDataValueType dataType = resultGridPrimitive.DisplayedDataType;

            // Removing first lets Add work as a replace, so repeated calls for the same type do
            // not collide.
            resultGridPrimitive.SelectedRangeTypes.Remove(dataType);
            resultGridPrimitive.SelectedRangeTypes.Add(dataType, rangeType);

            resultGridPrimitive.CustomRanges.Remove(dataType);
            // Any earlier custom range is dropped unless the new choice is Custom, so a stale
            // range cannot linger after switching modes.
            if (rangeType == DataRangeType.Custom) resultGridPrimitive.CustomRanges.Add(dataType, range);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
        }

        /// <summary>
        /// Toggles one grid point in the selection. With independent sectors, an index local to a
        /// sector becomes a global one by adding the lengths of the earlier sectors. Example:
        /// sector lengths [4, 6, 5], sector 2 and point 3 give 3 + 4 + 6 = 13.
        /// </summary>
        public void ChangeSelectedGridPoint(PrimitiveType type, int gridPointIndex, int sectorIndex)
        {
            var resultGridPrimitive = GetPrimitive<IGridInfo>(type, -1);

            if (resultGridPrimitive.SectorsIndependent && sectorIndex > 0) // if sector is <0, then sectors are disabled and one select action controls all sectors; if sector >= 0 then we need to get the correct selectGridPointIndex for the selected sector
                gridPointIndex = gridPointIndex + resultGridPrimitive.SectorLengths.Take(sectorIndex).Sum();

            // A point already selected is deselected, so the same call both selects and clears.
            if (resultGridPrimitive.SelectedGridPointIds.Contains(gridPointIndex)) resultGridPrimitive.SelectedGridPointIds.Remove(gridPointIndex);
            else resultGridPrimitive.SelectedGridPointIds.Add(gridPointIndex);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.SelectedGridPointsChanged, type));
        }

        /// <summary>
        /// Advances the displayed type to the next one in sorted enum order among the primitive's
        /// selected value types, wrapping at the end. Example: available {A, B, C} with C shown
        /// gives index (2 + 1) % 3 = 0, so A.
        /// </summary>
        public void CycleDisplayedDataType(PrimitiveType type, params GraphDataValueType[] dataTypeRestrictionsOrNull)
        {
            var gridInfo = GetPrimitive<IGridInfo>(type, -1);

            // The explicit cast throws InvalidCastException if the grid primitive does not derive
            // from ReferencePrimitiveBase.
            var availableDataTypes = new System.Collections.Generic.SortedSet<GraphDataValueType>(((ReferencePrimitiveBase)gridInfo).SelectedValueTypes);
            // A null or empty restriction list means no restriction.
            if (dataTypeRestrictionsOrNull != null && dataTypeRestrictionsOrNull.Length > 0) availableDataTypes.IntersectWith(dataTypeRestrictionsOrNull);
            availableDataTypes.ExceptWith(new[] { GraphDataValueType.RadiusOfCurvature }); // we do not support radius of curvature as it is not planar data so we cannot display it in a planar form
            if (availableDataTypes.Count == 0) return;

            int currentTypeIndex = availableDataTypes.IndexOfFirst(item => item == gridInfo.DisplayedDataType);
            int nextTypeIndex = (currentTypeIndex + 1) % availableDataTypes.Count;

            // When only one type is available and it is already shown, the index wraps to itself
            // and no event is raised.
            if (currentTypeIndex == nextTypeIndex) return;

            GraphDataValueType nextType = availableDataTypes.ElementAt(nextTypeIndex);

            gridInfo.DisplayedDataType = nextType;
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
        }

        public void ChangeDisplayedDataType(PrimitiveType type, GraphDataValueType dataType)
        {
            var gridInfo = GetPrimitive<IGridInfo>(type, -1);
            // Unlike cycling, the value is set without checking it against the available types.
            gridInfo.DisplayedDataType = dataType;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
        }

        public void AddSelectedPath(PrimitiveType type, ISelectedPath path)
        {
            var pathInfo = GetPrimitive<IPathInfo>(type, -1);

            // The list is created on first use, because ClearSelectedPaths and Reset leave it null
            // rather than empty.
            if (pathInfo.SelectedPaths == null) pathInfo.SelectedPaths = new List<ISelectedPath> { path };
            else pathInfo.SelectedPaths.Add(path);

            // While a primitive is being entered, the change event is held back.
            if (!ReferenceData.EnteringPrimitive) ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.SelectedPathsChanged, type));
        }

        public void ClearSelectedPaths(PrimitiveType type)
        {
            var pathInfo = GetPrimitive<IPathInfo>(type, -1);
            pathInfo.SelectedPaths = null;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.SelectedPathsChanged, type));
        }

        /// <summary>
        /// Does not raise any change event, so callers needing a refresh must trigger one.
        /// </summary>
        public void Reset()
        {
            foreach (var gridInstance in ReferenceData.AllPrimitives.OfType<IGridInfo>())
            {
                gridInstance.SelectedRangeTypes.Clear();
                gridInstance.GlobalRanges.Clear();
                gridInstance.CustomRanges.Clear();
                gridInstance.DisplayedDataType = GraphDataValueType.None;
            }

            foreach (var pathInstance in ReferenceData.AllPrimitives.OfType<IPathInfo>())
            {
                pathInstance.SelectedPaths = null;
            }
        }
    }
}
