/*
 * Groups per-subset FFT results, subset info and signal statistics as three index-aligned lists,
 * checked for equal length on construction. QuantizeSubsetResults returns a new instance in which
 * every spectrum is resampled onto binCount equal-width bins. The bins span the overall frequency
 * range of all subsets, and the new instance keeps the same info and statistics. CSV helpers join
 * a subset's info columns with the peak-amplitude row of its spectrum.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class FftSubsetResults
	{
		#region Constructors

		public FftSubsetResults(FftResults[] subsetResults, FftSubsetInfo[] subsetInfo, SignalInfoResults[] signalInfo)
		{
			if (subsetResults == null)
			{
				throw new ArgumentNullException(nameof(subsetResults));
			}
			if (subsetInfo == null)
			{
				throw new ArgumentNullException(nameof(subsetInfo));
			}
			if (signalInfo == null)
			{
				throw new ArgumentNullException(nameof(signalInfo));
			}
			if (subsetResults.Length != subsetInfo.Length)
			{
				throw new ArgumentException("subsetResults length and subsetInfo length must equal.");
			}
			if (subsetResults.Length != signalInfo.Length)
			{
				throw new ArgumentException("signalInfo length and subsetInfo length must equal.");
			}

			SubsetResults = subsetResults;
			SubsetInfo = subsetInfo;
			SubsetSignalInfo = signalInfo;
		}

		#endregion

		#region Properties

		public IReadOnlyList<FftResults> SubsetResults { get; }
		public IReadOnlyList<FftSubsetInfo> SubsetInfo { get; }
		public IReadOnlyList<SignalInfoResults> SubsetSignalInfo { get; }

		#endregion

		#region Methods

		/// <summary>
		/// At least two bins are required because Quantize takes the bin width from the first two
		/// bin edges.
		/// </summary>
		public FftSubsetResults QuantizeSubsetResults(int binCount)
		{
            if (binCount < 2)
			{
				throw new ArgumentException("binCount must be at least two bins.");
			}

			var resultsList = new List<FftResults>();
			foreach (var result in SubsetResults)
			{
				resultsList.Add(Quantize(result, binCount));
			}

			return new FftSubsetResults(resultsList.ToArray(), SubsetInfo.ToArray(), SubsetSignalInfo.ToArray());
		}

		private FftResults Quantize(FftResults result, int binCount)
		{
			// The edges depend only on all of SubsetResults, so every quantized spectrum shares
			// the same bins.
			var freqRanges = GetFreqBinRanges(binCount);
			var freqSeq = new double[binCount];
			var amplSeq = new double[binCount];
			var phaseSeq = new double[binCount];
			var freqBinCounters = new int[binCount];
			for (int i = 0; i < result.FrequencySequence.Length; i++)
			{
				var binIndex = 0;
                // Advances while the frequency exceeds the bin's upper edge; anything above the
                // last edge falls into the last bin. With edges 25, 50, 75, 100, a frequency of 30
                // goes to bin 1 and 120 goes to bin 3.
                for (; binIndex < binCount - 1 && result.FrequencySequence[i] > freqRanges[binIndex]; binIndex++)
                {
                }
				amplSeq[binIndex] += result.AmplitudeSequence[i];
				phaseSeq[binIndex] += result.PhaseSequence[i];
				freqBinCounters[binIndex]++;
			}

			// compute the "average" frequency in each bin, assume the original bin range is even..
			var freqValue = freqRanges[1] - freqRanges[0];
			for (int i = 0; i < binCount; i++)
			{
				// The bin centre is the upper edge minus half the width; edges 25, 50, 75, 100
				// give centres 12.5, 37.5, 62.5 and 87.5.
				freqSeq[i] = freqRanges[i] - freqValue / 2.0;
				// A bin that receives no samples keeps zero amplitude and phase. Phases are
				// averaged linearly here, not circularly.
				if (freqBinCounters[i] > 0)
				{
					amplSeq[i] /= freqBinCounters[i];
					phaseSeq[i] /= freqBinCounters[i];
				}
			}

			// The reported range runs from the first to the last bin centre, and the step is the
			// bin width.
			return new FftResults(freqSeq, amplSeq, phaseSeq, freqSeq.Min(), freqSeq.Max(), freqValue);
		}

		/// <summary>
		/// Returns the upper edge of each of binCount equal bins between the smallest FrequencyMin
		/// and the largest FrequencyMax across all subsets. For example, 0 to 100 with 4 bins gives
		/// 25, 50, 75, 100. An empty SubsetResults makes Max throw.
		/// </summary>
		private double[] GetFreqBinRanges(int binCount)
		{
			var resultList = new List<double>();
			var freqMax = SubsetResults.Select(item => item.FrequencyMax).Max();
			var freqMin = SubsetResults.Select(item => item.FrequencyMin).Min();
			var freqStep = (freqMax - freqMin) / binCount;
			for (int i = 1; i <= binCount; i++)
			{
				resultList.Add(freqStep * i + freqMin);
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// Subset info columns come first, then frequency, amplitude and phase, matching the order
		/// of ExtractCsvValues.
		/// </summary>
		public static IEnumerable<string> ExtractCsvHeaders(GraphPhysicalUnit unit)
		{
			return FftSubsetInfo.ExtractCsvHeadersStatic()
				.Concat(FftResults.ExtractCsvHeaders(unit));
		}

		public IEnumerable<string> ExtractCsvValues(int subsetIndex)
		{
            if (subsetIndex < 0 || subsetIndex >= SubsetResults.Count)
			{
				throw new IndexOutOfRangeException("subsetIndex must be in the SubsetResults range.");
			}

			// Subset info uses default culture formatting here, while the spectrum values use
			// ToStringWithPoint.
			var valuesSource = SubsetResults[subsetIndex].ExtractCsvValuesAtMaxAmplitude();
			return SubsetInfo[subsetIndex].ExtractCsvValues()
				.Concat(valuesSource);
		}

		#endregion
	}
}
