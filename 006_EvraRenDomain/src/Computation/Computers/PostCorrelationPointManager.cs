/*
 * Adapts a single point probe to the generic post-correlation manager by treating its one position
 * as a one-element point list. It computes every value type the probe supports. The same helper
 * serves both the constructor's reference positions and the per-step positions, so both lists
 * always have one entry.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System.Collections.Generic;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationPointManager : PostCorrelationPrimitiveManager<ReferencePointProbe, DeformedPointProbe>
    {
        internal PostCorrelationPointManager(ReferencePointProbe primitiveInfo, DeformedPointProbe referencePrimitiveDataMm, IMeasuredData measuredData) :
            base(GetPositions(referencePrimitiveDataMm), primitiveInfo.AllSupportedGraphDataValues, measuredData)
        {
        }

        /// <summary>
        /// Wraps the single position in a one-element array, so base-class per-point tables hold
        /// exactly one entry.
        /// </summary>
        private static IReadOnlyList<DoublePoint> GetPositions(DeformedPointProbe probe)
        {
            return new[] { probe.Position };
        }

        protected sealed override IReadOnlyList<DoublePoint> ExtractPositions(DeformedPointProbe computedPrimitiveMm)
        {
            return GetPositions(computedPrimitiveMm);
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedPointProbe computedPrimitiveMm)
        {
            // One standard deviation, to match the one-element position list.
            return new[] { computedPrimitiveMm.StandardDeviation };
        }

        protected override void UpdateReferenceInfo(ReferencePointProbe referenceInfo, TableOfRanges localRanges)
        {
            // nic není potřeba
        }

        protected override void UpdateData(DeformedPointProbe primitive, TableOfVectors vectors)
        {
            // The probe stores the inherited Averages table as its Values and keeps no separate
            // per-point table; with one point there is a single entry per type anyway.
            primitive.Values = Averages;
            primitive.Vectors = vectors;
        }

        protected override void RecomputeOtherValues(DeformedPointProbe primitive, IMeasuredData measuredData)
        {
            // nic není potřeba
        }
    }
}
