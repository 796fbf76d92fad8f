/*
 * Immutable pair of optional strain statistics, an average and a standard deviation, fixed at
 * construction and only readable afterwards.
 */
namespace EvraRen.Domain.FlcAnalysis.ProjectAggregation
{
    internal class AggregationStatistics
    {
        public AggregationStatistics(double? strainAverage, double? strainStdDev)
        {
            StrainAverage = strainAverage;
            StrainStdDev = strainStdDev;
        }

        public double? StrainAverage { get; }

        public double? StrainStdDev { get; }
    }
}
