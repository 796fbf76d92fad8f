/*
 * Lists the outcomes of a cross-section analysis. Ok has a fixed description, and each other value
 * takes a localized description from a resource key.
 */
using System.ComponentModel;
using EvraRen.Utilities;


namespace EvraRen.Domain.FlcAnalysis.Regression
{
    public enum FlcAnalysisResult
    {
        /// <summary>
        /// Ok is zero, so the enum's default value means success.
        /// </summary>
        [Description("OK")]
        Ok = 0,
        [LocalizedDescription(nameof(Properties.FlcAnalysis.resultNotEnoughPointsInSectionData))]
        NotEnoughPointsInSectionData,
        [LocalizedDescription(nameof(Properties.FlcAnalysis.resultFailedToComputeCrackPosition))]
        FailedToComputeCrackPosition,
        [LocalizedDescription(nameof(Properties.FlcAnalysis.resultFailedToFindInnerBoundaryForRegression))]
        FailedToFindInnerBoundaryForRegression,
        [LocalizedDescription(nameof(Properties.FlcAnalysis.resultFailedToFindOuterBoundaryForRegression))]
        FailedToFindOuterBoundaryForRegression,
        [LocalizedDescription(nameof(Properties.FlcAnalysis.resultFailedToFitStrainData))]
        FailedToFitStrainData,
    }
}
