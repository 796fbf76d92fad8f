/*
 * Binds a strain gauge to the tensor-based manager. It uses all of the gauge's points as the
 * reference point set and the gauge's own tensor type. Reference points are not kept as previous
 * positions.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System.Collections.Generic;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationStrainGaugeManager : PostCorrelationTensometerManager<ReferenceStrainGauge, DeformedStrainGauge>
    {
        internal PostCorrelationStrainGaugeManager(ReferenceStrainGauge primitiveInfo, DeformedStrainGauge referencePrimitiveDataMm, IMeasuredData measuredData, bool isStereo) :
            base(referencePrimitiveDataMm.AllPoints, primitiveInfo.AllSupportedGraphDataValues, measuredData, primitiveInfo.TensorType, isStereo, false)
        {
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedStrainGauge computedPrimitiveMm)
        {
            // Must return the same points, in the same order, as the AllPoints list given to the
            // constructor, because the base class pairs them with the reference points by index.
            return computedPrimitiveMm.AllPoints;
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedStrainGauge computedPrimitiveMm)
        {
            // Returns null instead of a list, so no per-point standard deviations are supplied for
            // gauges.
            return null;
        }

        protected override void UpdateReferenceInfo(ReferenceStrainGauge referenceInfo, TableOfRanges localRanges)
        {
            // nic není potřeba
        }

        protected override void UpdateData(DeformedStrainGauge primitive, TableOfVectors vectors)
        {
            // Unlike point probes, only averages and vectors are written back to the gauge.
            primitive.Averages = Averages;
            primitive.Vectors = vectors;
        }
    }
}
