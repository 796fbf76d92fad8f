/*
 * Averages power and energy element-wise across several periodogram runs, using the first run's
 * frequencies as the shared axis. Null or empty input throws, and each run must be indexable up to
 * the first run's length. For example, powers 2 and 4 in one bin average to 3.
 */
#region Imports

using System;
using System.Linq;

using SpectrumAnalysis;


#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class SpectralResults
	{
		#region Constructors

		public SpectralResults(PeriodogramElement[][] manyResults)
		{
			if (manyResults == null || manyResults.Length == 0)
			{
				throw new ArgumentException("manyResults is null or empty!");
			}

			FrequencySequence = manyResults[0].Select(item => item.Frequency).ToArray();
			PowerSequence = new double[FrequencySequence.Length];
			EnergySequence = new double[FrequencySequence.Length];
			foreach (var singleResult in manyResults)
			{
				for (var i = 0; i < FrequencySequence.Length; i++)
				{
					PowerSequence[i] += singleResult[i].Power;
					EnergySequence[i] += singleResult[i].Energy;
				}
			}

			for (var i = 0; i < FrequencySequence.Length; i++)
			{
				PowerSequence[i] /= manyResults.Length;
				EnergySequence[i] /= manyResults.Length;
			}
		}

		#endregion

		#region Properties

		public double[] FrequencySequence { get; }
		public double[] PowerSequence { get; }
		public double[] EnergySequence { get; }

		#endregion
	}
}
