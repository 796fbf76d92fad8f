/*
 * Binds a surface to the tensor-based manager. Its vertices serve as the point set, and the tensor
 * type comes from the surface's polygon rather than from the surface itself. Reference points are
 * not kept as previous positions.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System.Collections.Generic;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationSurfaceManager : PostCorrelationTensometerManager<ReferenceSurface, DeformedSurface>
    {
        internal PostCorrelationSurfaceManager(ReferenceSurface primitiveInfo, DeformedSurface referencePrimitiveDataMm, IMeasuredData measuredData, bool isStereo) :
            base(referencePrimitiveDataMm.Vertices, primitiveInfo.AllSupportedGraphDataValues, measuredData, primitiveInfo.Polygon.TensorType, isStereo, false)
        {
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedSurface computedPrimitiveMm)
        {
            // Must list the vertices in the order used for the constructor's reference points,
            // since the strain is computed from index-paired reference and current points.
            return computedPrimitiveMm.Vertices;
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedSurface computedPrimitiveMm)
        {
            // Returns null instead of a list, so no per-point standard deviations are supplied for
            // surfaces.
            return null;
        }

        protected override void UpdateReferenceInfo(ReferenceSurface referenceInfo, TableOfRanges localRanges)
        {
            // nic není potřeba
        }

        protected override void UpdateData(DeformedSurface primitive, TableOfVectors vectors)
        {
            primitive.Averages = Averages;
            primitive.Vectors = vectors;
        }
    }
}
