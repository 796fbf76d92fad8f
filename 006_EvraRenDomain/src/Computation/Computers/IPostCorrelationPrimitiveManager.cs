/*
 * Recomputes a primitive from a computed millimetre primitive and measured data. Separate updates
 * take the reference info, the image data with its mm-to-px converter, and the real data.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using DataTypes;
    using DataTypes.Primitives;
    using DataTypes.TrackedData;

    internal interface IPostCorrelationPrimitiveManager
    {
        void Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData);

        void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo);

        void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter);

        void UpdateRealData(DeformedPrimitiveBase realData);
    }
}
