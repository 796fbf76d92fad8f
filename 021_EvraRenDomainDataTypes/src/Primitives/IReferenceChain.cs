/*
 * Combines the settable divided line with multi-gauge access, adding gauge length, span and a
 * flag.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IReferenceChain : IReferenceDividedLine, IMultiGaugeLine
    {
        double OriginalGaugeLength { get; }
        int GaugeSpan { get; }
        bool ExtendedGaugeMeasured { get; }
    }
}
