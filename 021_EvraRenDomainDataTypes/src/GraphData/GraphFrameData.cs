/*
 * Holds the ordered list of graph data units for one frame and answers lookups on it. The
 * constructors build the list from reference and deformed tracked data, one primitive at a time,
 * pairing primitives by index. Merge appends units from other sources. Update replaces units
 * position by position from a newer frame with the same layout. The index methods return positions
 * in this list, which GetGraphDataUnitByIndex and GetGraphDataUnitsByIndices resolve later, so the
 * list order has to stay stable between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using DataTypes = EvraRen.Domain.DataTypes.Properties.DataTypes;

namespace EvraRen.Domain.DataTypes.GraphData
{
    public class GraphFrameData
    {
        private readonly List<GraphDataUnitBase> _graphDataUnits = new List<GraphDataUnitBase>();

        #region constructor

        public GraphFrameData()
        {
        }

        private GraphFrameData(GraphFrameData other)
        {
            // A new list is made, but the unit objects inside it are shared with the source frame.
            _graphDataUnits = other._graphDataUnits.ToList();
        }

        public GraphFrameData(ReferenceTrackedData referenceInfo, RealTrackedData emptyData)
        {
            if (referenceInfo == null)
            {
                throw new ArgumentNullException(nameof(referenceInfo));
            }

            if (emptyData == null)
            {
                throw new ArgumentNullException(nameof(emptyData));
            }

            // The reference primitives are read by the same index as the data primitives, so both
            // collections have to list the same primitives in the same order.
            var primitives = referenceInfo.AllPrimitives;
            var deformedData = emptyData.AllPrimitives;

            for (var primitiveIdx = 0; primitiveIdx < deformedData.Count; primitiveIdx++)
            {
                var deformedPrimitive = deformedData[primitiveIdx];
                // Without separate reference data, the deformed primitive is also passed as its
                // own reference.
                var sortedEnumerable = deformedPrimitive.GetGraphData(primitives[primitiveIdx], deformedPrimitive, referenceInfo.ConstantProvider)
                    .OrderBy(item => item.ValueType)
                    .ThenBy(item => item.SelectorType);
                _graphDataUnits.AddRange(sortedEnumerable);
            }

            CheckSeriesNameUniqueness();
        }

        public GraphFrameData(ReferenceTrackedData referenceInfo, RealTrackedData referenceData, RealTrackedData deformedData)
        {
            if (referenceInfo == null)
            {
                throw new ArgumentNullException(nameof(referenceInfo));
            }

            if (referenceData == null)
            {
                throw new ArgumentNullException(nameof(referenceData));
            }

            if (deformedData == null)
            {
                throw new ArgumentNullException(nameof(deformedData));
            }

            // The deformed data is checked against the reference data before the index-by-index
            // pairing below.
            deformedData.CheckConsistency(referenceData);

            var primitives = referenceInfo.AllPrimitives;
            var referenceDataPrimitives = referenceData.AllPrimitives;
            var deformedDataPrimitives = deformedData.AllPrimitives;

            for (var primitiveIdx = 0; primitiveIdx < deformedDataPrimitives.Count; primitiveIdx++)
            {
                var sortedEnumerable = deformedDataPrimitives[primitiveIdx]
                    .GetGraphData(primitives[primitiveIdx], referenceDataPrimitives[primitiveIdx], referenceInfo.ConstantProvider)
                    .OrderBy(item => item.ValueType)
                    .ThenBy(item => item.SelectorType);
                _graphDataUnits.AddRange(sortedEnumerable);
            }

            CheckSeriesNameUniqueness();
        }

        #endregion

        #region clone

        public GraphFrameData Clone()
        {
            return new GraphFrameData(this);
        }

        #endregion

        #region merge

        public void Merge(GraphFrameData graphDataToMerge)
        {
            Merge(graphDataToMerge._graphDataUnits);
        }

        public void Merge(IEnumerable<GraphDataUnitBase> graphDataUnits)
        {
            _graphDataUnits.AddRange(graphDataUnits);
            CheckSeriesNameUniqueness();
        }

        public void Update(GraphFrameData newerGraphData)
        {
            if (newerGraphData == null)
            {
                throw new ArgumentNullException(nameof(newerGraphData));
            }

            // A newer frame has to have the same number of units, since units are matched by
            // position and not by name.
            if (_graphDataUnits.Count != newerGraphData._graphDataUnits.Count)
            {
                throw new ArgumentException(nameof(newerGraphData));
            }

            for (var i = 0; i < _graphDataUnits.Count; i++)
            {
                // A newer unit without a value leaves the current unit in place; for example, if
                // the newer unit at position 2 has a null DataValue, the old unit at position 2 is
                // kept.
                if (newerGraphData._graphDataUnits[i].DataValue.HasValue)
                {
                    _graphDataUnits[i] = newerGraphData._graphDataUnits[i];
                }
            }
        }

        #endregion

        #region Checks

        private void CheckSeriesNameUniqueness()
        {
        }

        #endregion

        #region finds

        public PrimitiveGraphDataUnit[] GetPrimitiveGraphDataUnits(string primitiveName, GraphDataValueType valueType)
        {
            return _graphDataUnits.OfType<PrimitiveGraphDataUnit>()
                .Where(item => (string.IsNullOrEmpty(primitiveName) || item.SourcePrimitive.Name == primitiveName) && item.ValueType == valueType)
                .ToArray();
        }

        public PrimitiveGraphDataUnit[] GetScaleCaliperGraphDataUnits(string scalecaliperid, GraphDataValueType valueType)
        {
            return _graphDataUnits.OfType<PrimitiveGraphDataUnit>()
                .Where(item => (string.IsNullOrEmpty(scalecaliperid) || item.SourcePrimitive.Name.StartsWith(scalecaliperid)) && item.ValueType == valueType)
                .ToArray();
        }

        public GraphDataUnitBase GetMeasuredGraphDataUnit(MeasuredQuantityType quantityType)
        {
            return _graphDataUnits.OfType<MeasuredGraphDataUnit>().FirstOrDefault(item => item.Type == quantityType);
        }

        public GraphDataUnitBase GetExpressionGraphDataUnit(string expressionName)
        {
            if (string.IsNullOrWhiteSpace(expressionName))
            {
                return null;
            }

            return _graphDataUnits.OfType<ExpressionGraphDataUnit>().FirstOrDefault(item => item.ExpressionName == expressionName);
        }

        public GraphDataUnitBase GetEnabledGraphDataUnit(string seriesName)
        {
            if (string.IsNullOrWhiteSpace(seriesName))
            {
                return null;
            }

            // Only the first unit with this series name is checked; if it is disabled the result
            // is null, even when a later unit with the same name is enabled.
            var graphDataUnit = _graphDataUnits.FirstOrDefault(item => item.SeriesName == seriesName);
            return graphDataUnit?.Enabled == true ? graphDataUnit : null;
        }

        public GraphDataUnitBase[] GetEnabledGraphDataUnits(GraphPhysicalUnit unit, GraphDataCategoryType category)
        {
            // HasFlag means a unit qualifies when its category contains every flag set in the
            // requested category.
            return _graphDataUnits.Where(item => item.Enabled && item.PhysicalUnit == unit && item.Category.HasFlag(category)).ToArray();
        }
        public GraphDataUnitBase[] GetAllEnabledGraphDataUnits()
        {
            return _graphDataUnits.Where(item => item.Enabled).ToArray();
        }

        public GraphDataUnitBase[] GetVibrographySourceGraphDataUnits()
        {
            // Only units in millimeters, mm/s or mm/s² qualify. Such a unit is taken directly when
            // it is enabled and is not a primitive unit with a statistical selector. Otherwise it
            // is taken only when it is a primitive unit whose statistical selector is Average. So
            // a disabled primitive unit with Average is included, and an enabled primitive unit
            // with any other statistical selector is not.
            return _graphDataUnits.Where(item =>
                    {
                        if (item.PhysicalUnit == GraphPhysicalUnit.Millimeter || item.PhysicalUnit == GraphPhysicalUnit.MillimeterPerSecond ||
                            item.PhysicalUnit == GraphPhysicalUnit.MillimeterPerSecondSquared)
                        {
                            if (!item.Enabled || item is PrimitiveGraphDataUnit && ((PrimitiveGraphDataUnit)item).StatisticalSelectorType != GraphDataSelectorType.None)
                            {
                                return item is PrimitiveGraphDataUnit primitiveGraphDataUnit && primitiveGraphDataUnit.StatisticalSelectorType == GraphDataSelectorType.Average;
                            }
                            return true;
                        }
                        return false;
                    }).ToArray();
        }

        #endregion

        #region Indexes

        public int GetGraphDataIndex(bool includeDisabled, string seriesName)
        {
            // When includeDisabled is false, only enabled units count; names are compared with the
            // alias-aware SeriesName.
            return _graphDataUnits.IndexOfFirst(item => (includeDisabled || item.Enabled) && item.SeriesName == seriesName);
        }

        public int[] GetEnabledGraphDataIndices(GraphPhysicalUnit unit, GraphDataCategoryType category)
        {
            // Returns positions in the internal list, which only stay valid while no merge changes
            // the list.
            return _graphDataUnits.IndicesOf(item => item.Enabled && item.PhysicalUnit == unit && item.Category.HasFlag(category)).ToArray();
        }

        public GraphDataUnitBase GetGraphDataUnitByIndex(int index)
        {
            return _graphDataUnits[index];
        }

        public GraphDataUnitBase[] GetGraphDataUnitsByIndices(int[] indices)
        {
            if (indices == null)
            {
                throw new ArgumentNullException(nameof(indices));
            }

            // Each index is read straight from the list, so an index out of range throws; the
            // results follow the order of the given indices, duplicates included.
            var filteredData = indices.Select(index => _graphDataUnits[index]);

            return filteredData.ToArray();
        }
        #endregion
    }
}
