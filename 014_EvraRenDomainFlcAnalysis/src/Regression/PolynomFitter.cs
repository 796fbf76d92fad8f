/*
 * Fits polynomials of a fixed order by solving a linear system built from powers of x, optionally
 * on 1/y instead of y. FitPoly returns coefficients in ascending powers, and Fit wraps them in a
 * function that evaluates the polynomial and, in inverse mode, returns its reciprocal.
 */
using System;
using System.Collections.Generic;
using MaNet;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.FlcAnalysis.Regression
{
    public class PolynomFitter : IRegressionAnalyzer
    {
        #region Constructor

        public PolynomFitter(int order, bool isInverse)
        {
            LegacyContract.Requires<ArgumentException>(order > 0);
            Order = order;
            IsInverse = isInverse;
        }

        #endregion

        #region IRegressionAnalyzer implementation

        public Func<double, double> Fit(ICollection<RegressionPoint> data)
        {
            LegacyContract.Requires<ArgumentNullException>(data != null, "data");

            var polynom = FitPoly(data);
            if (polynom == null)
            {
                return null;
            }

            return x =>
            {
                var result = 0.0;
                var xToPowerI = 1.0;
                // Coefficients ascend in power: [1, 2, 3] at x = 2 gives 1 + 4 + 12 = 17, or 1/17
                // in inverse mode.
                foreach (var p in polynom)
                {
                    result += xToPowerI * p;
                    xToPowerI *= x;
                }

                return IsInverse ? 1 / result : result;
            };
        }

        #endregion

        #region Public Methods

        public double[] FitPoly(ICollection<RegressionPoint> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Fewer points than coefficients yields null, and Fit passes that null on.
            if (data.Count < Order + 1)
            {
                return null;
            }

            // Row i holds 1, x, x², … for point i; the single result column holds y, or 1/y in
            // inverse mode.
            var xyMatrix = new Matrix(data.Count, Order + 1);
            var resultMatrix = new Matrix(data.Count);
            var i = -1;
            foreach (var point in data)
            {
                i++;
                for (var j = 0; j <= Order; ++j)
                {
                    xyMatrix.Array[i][j] = Math.Pow(point.X, j);
                }

                resultMatrix.Array[i][0] = IsInverse ? 1.0 / point.Y : point.Y;
            }

            var result = xyMatrix.Solve(resultMatrix);
            var param = new double[Order + 1];
            for (var i2 = 0; i2 <= Order; ++i2)
            {
                param[i2] = result.Array[i2][0];
            }

            return param;
        }

        #endregion

        #region Private Properties

        private int Order { get; }

        private bool IsInverse { get; }

        #endregion
    }
}
