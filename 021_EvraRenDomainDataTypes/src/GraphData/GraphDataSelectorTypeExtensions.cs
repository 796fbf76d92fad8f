/*
 * StatisticalTypes ORs together the five statistics flags that are not per sector. Test a selector
 * with (value & StatisticalTypes) != 0.
 */
namespace EvraRen.Domain.DataTypes.GraphData
{
    public static class GraphDataSelectorTypeExtensions
    {
        public const GraphDataSelectorType StatisticalTypes =
            GraphDataSelectorType.Average |
            GraphDataSelectorType.Minimum |
            GraphDataSelectorType.Maximum |
            GraphDataSelectorType.Median |
            GraphDataSelectorType.StandardDeviation;
    }
}
