/*
 * Multi-width lines with an array of validity flags for the width lines.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IReferenceMultiWidthLines : IMultiWidthLines
    {
        bool[] WidthLinesValidities { get; }
    }
}
