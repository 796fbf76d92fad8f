/*
 * Exposes the graph settings through getters only, so code given this interface can read them but
 * not assign them.
 */
namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Read/Write constraint interface for GraphParameters.
    /// </summary>
    public interface IReadOnlyGraphParameters
    {
        int HistorySize { get; }
        int HighQualityPointCount { get; }
        int LineThickness { get; }
        int NumberOfDecimalPlacesInScale { get; }

        SeriesType SeriesType { get; }

        bool ShowMarkers { get; }
        bool AdjustAxisRanges { get; }
        bool UseSuperExponentialFormat { get; }
        bool UseExactNumberOfDecimalPlacesInScale { get; }

        /// <summary>
        /// Together the two values bound a Poisson ratio range; the interface does not require Min
        /// to be at most Max.
        /// </summary>
        double PoissonRatioMin { get; }
        double PoissonRatioMax { get; }
    }
}
