/*
 * Fits straight lines by ordinary least squares and finds how far from the start a series of
 * points stays linear. LineFitting computes the slope as covariance over variance and puts the
 * intercept through the means. LinearRegressionComputer takes points with strictly increasing X
 * and caches a fitted line and a residual standard deviation for each prefix end index.
 * ComputePartial fits an initial prefix, extends it while residuals stay within four standard
 * deviations, and then trims trailing points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.Regression
{
    internal static class LineFitting
    {
        /// <summary>
        /// B = Σ(x−x̄)(y−ȳ) / Σ(x−x̄)²; neither sum is divided by n, so n cancels. Example: for
        /// (0,1), (1,3), (2,5), x̄=1 and ȳ=3, so B = 4/2 = 2 and A = 3−2·1 = 1, giving y = 1+2x.
        /// </summary>
        public static DoubleLineEquation FitLine(ICollection<PointF> points)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (points.Count <= 1) throw new ArgumentException(nameof(points));

            var xPts = points.Select(p => (double)p.X).ToArray();
            var yPts = points.Select(p => (double)p.Y).ToArray();

            var line = new DoubleLineEquation
            {
                B = Covariance(xPts, yPts) / Variance(xPts)
            };
            line.A = yPts.Average() - (line.B * xPts.Average());

            LegacyContract.Assert(!double.IsNaN(line.A) && !double.IsNaN(line.B));

            return line;
        }

        private static double Covariance(double[] aMat, double[] bMat)
        {
            var meanA = aMat.Average();
            var meanB = bMat.Average();

            return aMat.Select(a => a - meanA).Zip(bMat.Select(b => b - meanB), (a, b) => a * b).Sum();
        }

        private static double Variance(double[] aMat)
        {
            var meanA = aMat.Average();
            return aMat.Select(a => a - meanA).Select(a => a * a).Sum();
        }
    }

    public class LinearRegressionComputer
    {
        public const int RequiredMinimumDataPoints = 10;
        private readonly List<PointF> _data = new List<PointF>();

        private readonly List<DoubleLineEquation?> _fittedLines = new List<DoubleLineEquation?>();

        private readonly List<double?> _stdDevs = new List<double?>();
        /// <summary>
        /// End index stored from the previous ComputePartial call. Trimming never lowers end below
        /// 1, so 0 can mean "no earlier call".
        /// </summary>
        private int _lastComputedEnd = 0;
        /// <summary>
        /// Set once linearity ends before the last point. After that, every call returns this
        /// result, even if more data has been added.
        /// </summary>
        private PartialLinearRegressionResult _finalResult;

        /// <summary>
        /// Negative infinity lets the first point always pass the increasing-X check.
        /// </summary>
        private float LastAddedX => _data.Count == 0 ? float.NegativeInfinity : _data.Last().X;

        private void AddData(PointF dataPoint)
        {
            // X must be strictly greater than the previous X, which keeps the variance of any
            // prefix of two or more points above zero.
            LegacyContract.Requires<ArgumentException>(dataPoint.X > LastAddedX);

            _data.Add(dataPoint);
            // Both caches grow with _data, so every point index is also a valid cache slot, with
            // null meaning not yet computed.
            _stdDevs.Add(null);
            _fittedLines.Add(null);
        }

        public void AddData(IReadOnlyList<PointF> dataPoints)
        {
            if (dataPoints == null) throw new ArgumentNullException(nameof(dataPoints));

            foreach (var dataPoint in dataPoints)
            {
                AddData(dataPoint);
            }
        }

        public LinearRegressionResult Compute()
        {
            if (_data.Count < 2)
            {
                throw new InvalidOperationException("Not enough points to perform regression.");
            }

            return new LinearRegressionResult(GetOrFitLine(_data.Count - 1));
        }

        public PartialLinearRegressionResult ComputePartial()
        {
            if (_finalResult != null)
            {
                return _finalResult;
            }

            if (_data.Count < RequiredMinimumDataPoints)
            {
                throw new InvalidOperationException("Not enough points to perform partial regression.");
            }

            // The first call starts from max(5, n/10) − 1. For n=30 that is index 4 (five points),
            // and for n=200 it is index 19. Later calls resume from the previous end.
            var start = _lastComputedEnd != 0 ? _lastComputedEnd : Math.Max(5, _data.Count / RequiredMinimumDataPoints) - 1;

            var firstLineEqu = GetOrFitLine(start);
            var firstLineStdDev = GetOrCalculateStandardDeviation(start);

            var lastIndexWithinThreshold = start;

            // The walk stops at the first point whose residual against the initial line exceeds
            // 4σ. A NaN residual also stops it, because the comparison is negated.
            for (var pointIndex = start + 1; pointIndex < _data.Count; pointIndex++)
            {
                var err = Math.Abs(ComputeError(firstLineEqu, pointIndex));
                if (!(err <= 4 * firstLineStdDev))
                {
                    break;
                }

                lastIndexWithinThreshold = pointIndex;
            }

            var end = lastIndexWithinThreshold;
            var finalLine = GetOrFitLine(end);

            // Try to fix up
            if (end > 1)
            {
                // Trimming runs only if linearity ended before the last point, or if the last kept
                // point lies at least σ away from the refitted line.
                if (end < _data.Count - 1 || Math.Abs(ComputeError(finalLine, end)) >= firstLineStdDev)
                {
                    var errorSign = Math.Sign(ComputeError(finalLine, end));

                    var triedToRemoveAnything = true;
                    // The inner loop drops trailing points whose residual has the same sign as
                    // errorSign, never going below index 1. The outer loop refits and repeats
                    // until nothing more is dropped.
                    while (triedToRemoveAnything)
                    {
                        finalLine = GetOrFitLine(end);
                        triedToRemoveAnything = false;

                        // This is hackish
                        while (end > 1 && ComputeError(finalLine, end) * errorSign > 0)
                        {
                            end--;
                            triedToRemoveAnything = true;
                        }
                    }
                }
            }

            var result = new PartialLinearRegressionResult
            {
                LineEquation = GetOrFitLine(end),
                IndexWhereLinearityEnds = end + 1
            };

            _lastComputedEnd = end;
            // A run that reaches the last point is not kept as final, because more data could
            // extend it.
            if (end != _data.Count - 1)
            {
                _finalResult = result;
            }

            return result;
        }

        private double ComputeError(DoubleLineEquation line, int pointIndex)
        {
            // The residual is positive when the point lies above the line.
            return _data[pointIndex].Y - line.GetY(_data[pointIndex].X);
        }

        private DoubleLineEquation GetOrFitLine(int endPointIndex)
        {
            if (_fittedLines[endPointIndex] != null) return _fittedLines[endPointIndex].Value;

            // The line for endPointIndex is fitted to the first endPointIndex + 1 points and
            // cached by that index.
            var line = LineFitting.FitLine(_data.Take(endPointIndex + 1).ToArray());
            _fittedLines[endPointIndex] = line;

            return line;
        }

        private double GetOrCalculateStandardDeviation(int endPointIndex)
        {
            if (_stdDevs[endPointIndex] != null) return _stdDevs[endPointIndex].Value;

            var firstLineEqu = GetOrFitLine(endPointIndex);
            // This is the population standard deviation of the prefix residuals, dividing by the
            // point count.
            var firstLineStdDev = Math.Sqrt(_data.Take(endPointIndex + 1)
                .Average(p => Math.Pow(firstLineEqu.GetY(p.X) - p.Y, 2)));
            _stdDevs[endPointIndex] = firstLineStdDev;

            return firstLineStdDev;
        }
    }

    public class LinearRegressionResult
    {
        internal LinearRegressionResult(DoubleLineEquation line)
        {
            LineEquation = line;
        }

        public DoubleLineEquation LineEquation { get; }
    }

    public class PartialLinearRegressionResult
    {
        internal PartialLinearRegressionResult()
        {
        }

        public DoubleLineEquation LineEquation { get; set; }

        public int IndexWhereLinearityEnds { get; set; }

        public override string ToString()
        {
            // The validator compares results through this exact text.
            return $"Line: y = {LineEquation.A} + {LineEquation.B}x    Linearity end index: {IndexWhereLinearityEnds}";
        }
    }
}
