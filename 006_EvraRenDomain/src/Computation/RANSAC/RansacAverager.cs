/*
 * Estimates a robust mean of doubles by RANSAC: each random subset is averaged, and a value is an
 * inlier when it lies within the fixed error bound of that average.
 */
using System;
using System.Linq;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.RANSAC
{
    public class RansacAverager : RansacComputer<double, double>
    {
        private readonly double _maxInlierError;

        public RansacAverager(double maxInlierError)
        {
            LegacyContract.Requires<ArgumentException>(maxInlierError >= 0);
            this._maxInlierError = maxInlierError;
        }

        protected override int MinimumSubsetSize
        {
            get { return 1; }
        }

        protected override double Fit(double[] data)
        {
            return data.Average();
        }

        protected override bool Validate(double point, double model)
        {
            // The bound is inclusive: with bound 0.5 and model 10.0, the value 10.5 is still an
            // inlier.
            return Math.Abs(point - model) <= this._maxInlierError;
        }
    }
}
