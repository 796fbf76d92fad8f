/*
 * Extends the averaged spectral results with an amplitude sequence averaged element-wise across
 * all periodogram runs. Null or empty input is rejected by the base constructor before this body
 * runs. Each run must have at least as many elements as the first run.
 */
#region Imports


using SpectrumAnalysis;


#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class OctaveAnalysisResults : SpectralResults
	{
		#region Constructors

		public OctaveAnalysisResults(PeriodogramElement[][] manyResults) : base(manyResults)
		{
			AmplitudeSequence = new double[FrequencySequence.Length];
			foreach (var singleResult in manyResults)
			{
				for (var i = 0; i < FrequencySequence.Length; i++)
				{
					AmplitudeSequence[i] += singleResult[i].Amplitude;
				}
			}

			for (var i = 0; i < FrequencySequence.Length; i++)
			{
				AmplitudeSequence[i] /= manyResults.Length;
			}
		}

		#endregion

		#region Properties

		public double[] AmplitudeSequence { get; }

		#endregion
	}
}
