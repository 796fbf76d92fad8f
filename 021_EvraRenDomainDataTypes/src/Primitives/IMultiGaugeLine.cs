using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A divided line with selected gauge ids and gauge lines built for a given span.
    /// </summary>
    public interface IMultiGaugeLine : IDividedLine
    {
        int SelectedGaugeId { get; }
        int SelectedExtendedGaugeId { get; }

        DoubleLine[] GetGauges(int gaugeSpan);
    }
}
