/*
 * Averages signal statistics (minimum, maximum, peak, peak-to-peak, RMS and crest factor) across
 * several measurements, each as an arithmetic mean of the inputs; a null or empty array throws.
 * For example, RMS values 1 and 3 give 2. The crest factor is averaged directly rather than
 * recomputed from the averaged peak and RMS.
 */
#region Imports

using System;

using SpectrumAnalysis;


#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class SignalInfoResults
	{
		#region Constructors

		public SignalInfoResults(SignalInfo[] manyResults)
		{
			if (manyResults == null || manyResults.Length == 0)
			{
				throw new ArgumentException("manyResults is null or empty!");
			}

			foreach (var singleResult in manyResults)
			{
				Minimum += singleResult.Min;
				Maximum += singleResult.Max;
				Peak += singleResult.Peak;
				PeakToPeak += singleResult.PeakToPeak;
				RootMeanSquare += singleResult.Rms;
				CrestFactor += singleResult.CrestFactor;
			}

			Minimum /= manyResults.Length;
			Maximum /= manyResults.Length;
			Peak /= manyResults.Length;
			PeakToPeak /= manyResults.Length;
			RootMeanSquare /= manyResults.Length;
			CrestFactor /= manyResults.Length;
		}
		#endregion

		#region Properties

		public double Minimum { get; }
		public double Maximum { get; }
		public double Peak { get; }
		public double PeakToPeak { get; }
		public double RootMeanSquare { get; }
		public double CrestFactor { get; }
		#endregion
	}
}
