/*
 * Runs a generic RANSAC search. Subclasses supply the smallest allowed subset size, a model fit
 * and an inlier test. The base class repeatedly fits random subsets, keeps the candidate with the
 * most inliers, then refits on that candidate's inliers. When no candidate reaches the required
 * inlier count, the public entry point falls back to fitting all data.
 */
using System;
using System.Linq;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.RANSAC
{
	public abstract class RansacComputer<TDataPoint, TModel>
	{
		protected abstract int MinimumSubsetSize { get; }
		protected abstract TModel Fit(TDataPoint[] data);
		protected abstract bool Validate(TDataPoint point, TModel model);

		public TModel ComputeWithFallback(TDataPoint[] data, int requiredInliers, int randomSubsetSize, int iterations)
		{
			TModel model;
			// Compute returns false instead of throwing when no iteration reaches requiredInliers;
			// the fallback then fits the whole array, outliers included.
			if (!this.Compute(data, requiredInliers, randomSubsetSize, iterations, out model))
			{
				model = this.Fit(data);
			}

			return model;
		}

		private bool Compute(TDataPoint[] data, int requiredInliers, int randomSubsetSize, int iterations, out TModel model)
		{
			if (data == null) throw new ArgumentNullException("data");

			LegacyContract.Requires<ArgumentException>(data.Length != 0);
			LegacyContract.Requires<ArgumentException>(requiredInliers > 0);
			LegacyContract.Requires<ArgumentException>(randomSubsetSize >= this.MinimumSubsetSize);
			LegacyContract.Requires<ArgumentException>(iterations > 0);
			LegacyContract.Requires<ArgumentException>(randomSubsetSize <= data.Length);
			LegacyContract.Requires<ArgumentException>(requiredInliers <= data.Length);

			bool success = false;

			model = default(TModel);

			// Starting one below requiredInliers makes the strict comparison accept only
			// candidates with at least that many inliers. For example, requiredInliers 5 starts
			// this at 4, so 5 inliers succeed. A tie with the current best keeps the earlier
			// model.
			int maxInliers = requiredInliers - 1;
			bool[] bestInliers = null;

			for (int idx = 0; idx < iterations; ++idx)
			{
				// Each iteration draws a fresh subset of randomSubsetSize points from a new
				// shuffle of the data.
				var randomSubset = data.Shuffle().Take(randomSubsetSize).ToArray();
				var newModel = this.Fit(randomSubset);
				var inliers = new bool[data.Length];
				int inlierCount = 0;

				for (int i = 0; i < data.Length; ++i)
				{
					// Every data point, not just the subset, is tested against the candidate
					// model.
					inliers[i] = this.Validate(data[i], newModel);
					if (inliers[i])
						++inlierCount;
				}

				if (inlierCount > maxInliers)
				{
					maxInliers = inlierCount;
					bestInliers = inliers;
					model = newModel;
					success = true;
				}
			}

			if (success)
			{
				// refit based on inliers
				model = this.Fit(data.Where((a, i) => bestInliers[i]).ToArray());
			}

			return success;
		}
	}

    internal abstract class RAnsacComputerContract<TDataPoint, TModel> : RansacComputer<TDataPoint, TModel>
    {
        protected override int MinimumSubsetSize
        {
            get { return 0; }
        }

        protected override TModel Fit(TDataPoint[] data)
        {
            return default(TModel);
        }

        protected override bool Validate(TDataPoint point, TModel model)
        {
            return false;
        }
    }
}
