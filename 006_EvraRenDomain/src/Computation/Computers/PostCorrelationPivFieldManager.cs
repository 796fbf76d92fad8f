/*
 * Manages a PIV grid field after correlation. The base manager tracks every reference grid point,
 * and this class copies the per-point values, averages and vectors onto the field. It also keeps
 * the reference field's displayed type and global ranges consistent with the graph data types
 * actually computed. No extra values are derived for this primitive.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationPivFieldManager : PostCorrelationPrimitiveManager<ReferencePivField, DeformedPivField>
    {
        internal PostCorrelationPivFieldManager(DeformedPivField referencePrimitiveDataMm,
            GraphDataValueType[] computedGraphDataTypes, IMeasuredData measuredData)
            : base(referencePrimitiveDataMm.GridPoints, computedGraphDataTypes, measuredData, true)
        {
        }

        protected override void UpdateReferenceInfo(ReferencePivField referenceInfo, TableOfRanges localRanges)
        {
            if (referenceInfo == null)
            {
                throw new System.NullReferenceException(nameof(referenceInfo));
            }

            // When the displayed type is None or is no longer computed, it falls back to the first
            // selected value type.
            if (referenceInfo.DisplayedDataType == GraphDataValueType.None || !ComputedGraphDataTypes.Contains(referenceInfo.DisplayedDataType))
            {
                referenceInfo.DisplayedDataType = referenceInfo.SelectedValueTypes.FirstOrDefault();
            }

            // Ranges for types that are not computed are dropped before the local ranges are
            // merged in, so stale types do not linger in the global table.
            foreach (var type in referenceInfo.GlobalRanges.GetValueTypes().Except(ComputedGraphDataTypes))
            {
                referenceInfo.GlobalRanges.Remove(type);
            }

            referenceInfo.GlobalRanges.Merge(localRanges);
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedPivField computedPrimitiveMm)
        {
            return computedPrimitiveMm.GridPoints;
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedPivField computedPrimitiveMm)
        {
            return null;
        }

        protected override void UpdateData(DeformedPivField primitive, TableOfVectors vectors)
        {
            // Unlike the line and point group managers, the field receives the full per-point
            // table as well as the averages.
            primitive.Values = Values;
            primitive.Averages = Averages;
            primitive.Vectors = vectors;
        }

        protected override void RecomputeOtherValues(DeformedPivField primitive, IMeasuredData measuredData)
        {
        }
    }
}
