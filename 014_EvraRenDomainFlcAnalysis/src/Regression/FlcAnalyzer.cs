/*
 * Finds the crack in one strain cross-section and fits strain curves across it.
 * AnalyzeCrossSection places the crack at the vertex of a parabola fitted to major strain near its
 * maximum, finds an inner edge on each side from local curvature, and extends each edge outward by
 * a width derived from the minor/major strain ratio. It then fits inverse quadratics to the two
 * flanking areas, skipping the crack zone between them. Each step returns an FlcAnalysisResult,
 * and the first non-Ok result ends the analysis. Positions are searched by binary search, so they
 * must strictly increase, which FlcCrossSectionData enforces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.FlcAnalysis.Regression
{
    public static class FlcAnalyzer
    {
        /// <summary>
        /// Distances in millimetres that bound the search windows; each property returns its fixed
        /// default.
        /// </summary>
        private static class Params
        {
            internal static double CrackEstimationRadiusMm => DefaultCrackEstimationRadiusMm;

            internal static double InnerBoundaryEstimationRadiusMm => DefaultInnerBoundaryEstimationRadiusMm;

            internal static double InnerBoundaryFallbackPositionMm => DefaultInnerBoundaryFallbackPositionMm;

            internal static double RegressionAreaBaseWidthMm => DefaultRegressionAreaBaseWidthMm;

            private const double RelativeSizeOfSpecimen = 1;

            private const double DefaultCrackEstimationRadiusMm = 4;

            private const double DefaultInnerBoundaryEstimationRadiusMm = 6;

            private const double DefaultInnerBoundaryFallbackPositionMm = 3;

            private const double DefaultRegressionAreaBaseWidthMm = 10;
        }

        /// <summary>
        /// Samples the crack estimation window must hold on each side of the strain maximum.
        /// </summary>
        private const int CrackEstimationRadiusPts = 2;

        /// <summary>
        /// Minimum samples left in an inner-edge window once the two nearest the crack are dropped.
        /// </summary>
        private const int InnerBoundaryEstimationRadiusPts = 4;

        private const int EstimationAreaMinWidthPts = 5;

        #region Public Methods

        /// <summary>
        /// Outputs assigned before a later failure keep their values, so after a failed fit
        /// usedPositionsFlags, and possibly majorTrueStrainByPosition, are already set; check the
        /// result first. The returned functions take a position in millimetres.
        /// </summary>
        public static FlcAnalysisResult AnalyzeCrossSection(
            FlcCrossSectionData data,
            out double crackPosition,
            out Func<double, double> majorTrueStrainByPosition,
            out Func<double, double> minorTrueStrainByPosition,
            out bool[] usedPositionsFlags)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            crackPosition = 0;
            majorTrueStrainByPosition = null;
            minorTrueStrainByPosition = null;
            usedPositionsFlags = null;

            // Fewer than ten samples are rejected before any fitting.
            if (data.Positions.Count < 10)
            {
                return FlcAnalysisResult.NotEnoughPointsInSectionData;
            }

            var result = ComputeCrackPosition(data, out crackPosition);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            // Index pairs: left is [outer, inner] and right is [inner, outer], with -1 marking an
            // edge not found yet.
            var leftArea = new[] { -1, -1 };
            var rightArea = new[] { -1, -1 };

            result = FindInnerEdge(data, crackPosition, true, out leftArea[1]);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            result = FindInnerEdge(data, crackPosition, false, out rightArea[0]);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            // The width reads both inner edges, so both must be found before either outer edge.
            var regressionAreaWidth = GetRegressionAreaWidth(data, leftArea[1], rightArea[0]);
            result = FindOuterEdge(data, true, leftArea[1], regressionAreaWidth, out leftArea[0]);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            result = FindOuterEdge(data, false, rightArea[0], regressionAreaWidth, out rightArea[1]);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            // Flags are true inside either regression area; the crack zone between the inner edges
            // stays false.
            usedPositionsFlags = new bool[data.Positions.Count];

            for (int i = 0; i < usedPositionsFlags.Length; ++i)
            {
                usedPositionsFlags[i] = (i >= leftArea[0] && i <= leftArea[1]) || (i >= rightArea[0] && i <= rightArea[1]);
            }

            Func<double, double> strain1ByPosition = null;
            result = FitStrainData(data, leftArea, rightArea, true, out strain1ByPosition);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            majorTrueStrainByPosition = strain1ByPosition;
            Func<double, double> strain2ByPosition = null;
            result = FitStrainData(data, leftArea, rightArea, false, out strain2ByPosition);
            if (result != FlcAnalysisResult.Ok)
            {
                return result;
            }

            // The second fit models -major - minor, so minor is recovered as -f1(x) - f3(x); f1 =
            // 0.4 and f3 = -0.3 give -0.1.
            minorTrueStrainByPosition = position => -strain1ByPosition(position) - strain2ByPosition(position);

            return FlcAnalysisResult.Ok;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts at the sample with the largest major strain, takes every sample within 4 mm of
        /// it, and fits a quadratic to their major strain to place the crack between samples.
        /// </summary>
        private static FlcAnalysisResult ComputeCrackPosition(FlcCrossSectionData data, out double crackPosition)
        {
            crackPosition = 0;
            var crackEstimationIndex = data.MajorTrueStrains.MaxAt();
            // A -1 from MaxAt is treated as no maximum found.
            if (crackEstimationIndex == -1)
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            var crackEstimationMm = data.Positions[crackEstimationIndex];

            int estimationFrom;
            int estimationTo;
            if (!FindRange(
                    data,
                    crackEstimationMm - Params.CrackEstimationRadiusMm,
                    crackEstimationMm + Params.CrackEstimationRadiusMm,
                    out estimationFrom,
                    out estimationTo))
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            // At least two samples must lie on each side of the maximum inside the window, so the
            // parabola is not fitted to one flank only.
            if (estimationFrom > crackEstimationIndex - CrackEstimationRadiusPts)
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            if (estimationTo < crackEstimationIndex + CrackEstimationRadiusPts)
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            // Fails when any major strain in the window is null.
            var data2 = GetRegressionData(data, estimationFrom, estimationTo, 1);
            if (data2 == null)
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            var regressionAnalyzer = new PolynomFitter(2, false);
            var param = regressionAnalyzer.FitPoly(data2);
            // Only a negative x² coefficient gives a parabola with a peak; zero or positive leaves
            // no maximum to use.
            if (param[2] >= 0)
            {
                return FlcAnalysisResult.FailedToComputeCrackPosition;
            }

            // Vertex of y = a0 + a1·x + a2·x²: for y = 1 + 2x - x² this gives -2 / 2 / -1 = 1 mm.
            crackPosition = -param[1] / 2 / param[2];

            return FlcAnalysisResult.Ok;
        }

        /// <summary>
        /// Iteration strains as follow:
        /// 1 - true major strain
        /// 2 - true minor strain
        /// otherwise - negated sum of true major and true minor strain
        /// </summary>
        private static List<RegressionPoint> GetRegressionData(FlcCrossSectionData data, int from, int to, int iStrain)
        {
            // Returns null for out-of-range indices or any null strain, discarding the whole list;
            // callers turn that null into a failure result.
            if (from < 0 || to >= data.Positions.Count)
            {
                return null;
            }

            var result = new List<RegressionPoint>();
            for (var i = from; i <= to; ++i)
            {
                var x = data.Positions[i];
                double? y;
                if (iStrain == 1)
                {
                    y = data.MajorTrueStrains[i];
                }
                else if (iStrain == 2)
                {
                    y = data.MinorTrueStrains[i];
                }
                else
                {
                    // Nullable arithmetic carries a null through, so a missing major or minor
                    // strain also ends in null below.
                    y = -data.MajorTrueStrains[i] - data.MinorTrueStrains[i];
                }

                if (y == null)
                {
                    return null;
                }

                result.Add(new RegressionPoint { X = x, Y = y.Value });
            }

            return result;
        }

        /// <summary>
        /// Picks the sample where major strain curves most sharply within 6 mm on one side of the
        /// crack, and falls back to the sample nearest 3 mm from the crack when the 3-point and
        /// 5-point estimates disagree.
        /// </summary>
        private static FlcAnalysisResult FindInnerEdge(FlcCrossSectionData data, double crackPosition, bool isLeft, out int innerEdge)
        {
            innerEdge = 0;

            // get estimation area bounds
            var estimatePositionFromMm = isLeft ? crackPosition - Params.InnerBoundaryEstimationRadiusMm : crackPosition;
            var estimatePositionToMm = isLeft ? crackPosition : crackPosition + Params.InnerBoundaryEstimationRadiusMm;

            int estimationFrom, estimationTo;

            if (!FindRange(data, estimatePositionFromMm, estimatePositionToMm, out estimationFrom, out estimationTo))
            {
                return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
            }

            if (isLeft)
            {
                estimationTo -= 2; // exclude the crack point and the neighbour
            }
            else
            {
                estimationFrom += 2; // exclude the crack point and the neighbour
            }

            // At least four candidates must remain; a left window of indices 10..15 becomes
            // 10..13, exactly four.
            if ((estimationTo - estimationFrom + 1) < InnerBoundaryEstimationRadiusPts)
            {
                return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
            }

            var leftEdge = -1;
            var rightEdge = -1;
            var maxSlope = double.MinValue;
            var regressionAnalyzer = new PolynomFitter(2, false);
            for (var i = estimationFrom; i <= estimationTo; ++i)
            {
                // An exact quadratic through three neighbours; its x² coefficient measures local
                // curvature and the largest wins. When i - 1 falls below zero or past the data,
                // the whole search fails.
                var points = GetRegressionData(data, i - 1, i + 1, 1);
                if (points == null)
                {
                    return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
                }

                var slope = regressionAnalyzer.FitPoly(points)[2];
                if (slope > maxSlope)
                {
                    maxSlope = slope;
                    leftEdge = i;
                }
            }

            maxSlope = double.MinValue;
            for (var i = estimationFrom; i <= estimationTo; ++i)
            {
                // Same search over five neighbours, giving a smoother second estimate.
                var points = GetRegressionData(data, i - 2, i + 2, 1);
                if (points == null)
                {
                    return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
                }

                var slope = regressionAnalyzer.FitPoly(points)[2];
                if (slope > maxSlope)
                {
                    maxSlope = slope;
                    rightEdge = i;
                }
            }

            // The estimates agree when they differ by at most one index, and the three-point
            // result is used; its major strain exists because the three-point fit read it.
            if (Math.Abs(leftEdge - rightEdge) < 2)
            {
                innerEdge = leftEdge;

                // The accepted point must also carry the minor strain, since the width reads it.
                if (data.MinorTrueStrains[innerEdge] == null)
                {
                    return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
                }
            }
            else
            {
                // use static value as the inner boundary
                var fallbackPositionMm = isLeft ? crackPosition - Params.InnerBoundaryFallbackPositionMm : crackPosition + Params.InnerBoundaryFallbackPositionMm;

                // The fallback is the sample nearest crack ∓ 3 mm; it fails if that position lies
                // outside the data.
                if (!FindPosition(data, fallbackPositionMm, out innerEdge))
                {
                    return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
                }

                if (data.MajorTrueStrains[innerEdge] == null || data.MinorTrueStrains[innerEdge] == null)
                {
                    return FlcAnalysisResult.FailedToFindInnerBoundaryForRegression;
                }
            }

            return FlcAnalysisResult.Ok;
        }

        /// <summary>
        /// Width = 10 mm × (1 + average minor / average major) over both inner edges; minor -0.1
        /// and major 0.4 give 7.5 mm. FindInnerEdge returns Ok only when both strains exist at each
        /// inner edge, which the .Value reads depend on.
        /// </summary>
        private static double GetRegressionAreaWidth(FlcCrossSectionData data, int leftInnerEdge, int rightInnerEdge)
        {
            var minorAvgTrueStrainInner = (data.MinorTrueStrains[leftInnerEdge].Value + data.MinorTrueStrains[rightInnerEdge].Value) / 2;
            var majorAvgTrueStrainInner = (data.MajorTrueStrains[leftInnerEdge].Value + data.MajorTrueStrains[rightInnerEdge].Value) / 2;

            var regressionAreaWidth = Params.RegressionAreaBaseWidthMm * (1 + (minorAvgTrueStrainInner / majorAvgTrueStrainInner));

            return regressionAreaWidth;
        }

        private static FlcAnalysisResult FindOuterEdge(FlcCrossSectionData data, bool isLeft, int innerEdge, double areaWidth, out int outerEdge)
        {
            outerEdge = 0;

            // The outer edge lies areaWidth from the inner edge, away from the crack, snapped to
            // the nearest sample.
            var estimationPositionMm = data.Positions[innerEdge] + (isLeft ? -areaWidth : areaWidth);

            if (!FindPosition(data, estimationPositionMm, out outerEdge))
            {
                return FlcAnalysisResult.FailedToFindOuterBoundaryForRegression;
            }

            return FlcAnalysisResult.Ok;
        }

        /// <summary>
        /// Fits one function through both flanking areas together, using major strain or -major -
        /// minor. The inverse fitter fits 1/strain and returns its reciprocal; a null strain or
        /// fewer than three points fails.
        /// </summary>
        private static FlcAnalysisResult FitStrainData(FlcCrossSectionData data, int[] leftArea, int[] rightArea, bool fitMajorStrain, out Func<double, double> strainByPosition)
        {
            strainByPosition = null;
            var points = GetRegressionData(data, leftArea[0], leftArea[1], fitMajorStrain ? 1 : 3);
            if (points == null)
            {
                return FlcAnalysisResult.FailedToFitStrainData;
            }

            var points2 = GetRegressionData(data, rightArea[0], rightArea[1], fitMajorStrain ? 1 : 3);
            if (points2 == null)
            {
                return FlcAnalysisResult.FailedToFitStrainData;
            }

            var regressionAnalyzer = new PolynomFitter(2, true);
            var strainFitFunc = regressionAnalyzer.Fit(points.Concat(points2).ToArray());
            if (strainFitFunc == null)
            {
                return FlcAnalysisResult.FailedToFitStrainData;
            }

            strainByPosition = strainFitFunc;
            return FlcAnalysisResult.Ok;
        }

        /// <summary>
        /// Turns a millimetre interval into indices of samples inside it: both ends snap to the
        /// nearest sample and then move inward if outside. For positions 0, 1, 2, 3 and [0.4, 2.6]
        /// this gives 1..2. Returns false if an end lies outside the data or no sample fits.
        /// </summary>
        private static bool FindRange(FlcCrossSectionData data, double startPositionMm, double endPostionMm, out int startPositionIndex, out int endPositionIndex)
        {
            endPositionIndex = -1;
            if (!FindPosition(data, startPositionMm, out startPositionIndex) ||
                !FindPosition(data, endPostionMm, out endPositionIndex))
            {
                return false;
            }

            if (data.Positions[startPositionIndex] < startPositionMm)
            {
                startPositionIndex++;
            }

            if (data.Positions[endPositionIndex] > endPostionMm)
            {
                endPositionIndex--;
            }

            return startPositionIndex <= endPositionIndex;
        }

        private static bool FindPosition(FlcCrossSectionData data, double positionMm, out int positionIndex)
        {
            // List.BinarySearch returns an exact match's index, otherwise the bitwise complement
            // of the next larger element's index.
            var index = data.Positions.BinarySearch(positionMm);
            if (index >= 0)
            {
                positionIndex = index;
                return true;
            }

            index = ~index;
            // Positions before the first or after the last sample are not matched; exact hits on
            // the ends returned above.
            if (index == 0 || index == data.Positions.Count)
            {
                positionIndex = -1;
                return false;
            }

            // Nearest neighbour with ties going to the higher index: 1.5 among 0, 1, 2 gives index
            // 2.
            if (Math.Abs(positionMm - data.Positions[index]) <=
                Math.Abs(positionMm - data.Positions[index - 1]))
            {
                positionIndex = index;
            }
            else
            {
                positionIndex = index - 1;
            }

            return true;
        }

        #endregion
    }
}
