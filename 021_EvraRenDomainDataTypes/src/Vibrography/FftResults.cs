/*
 * Holds one spectrum as parallel frequency, amplitude and phase arrays, plus its frequency range
 * and step. It is built from a native spectrum, from raw arrays, or by averaging several results.
 * When averaging, amplitudes are averaged arithmetically and phases circularly as unit vectors,
 * optionally relative to a reference result. Phases produced by the native and averaging
 * constructors are in units of π, wrapped into [-1, 1]. Static and instance helpers emit CSV
 * headers and rows for a given index or for the peak amplitude.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using SpectrumAnalysis;
using EvraRen.Utilities;

#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class FftResults
	{
		#region Constructors

		public FftResults(FrequencySpectrum nativeResults, double freqMin, double freqMax, double freqStep)
		{
			// Native phases are treated as radians; SaturatePhase converts them to units of π.
			FrequencySequence = nativeResults.Elements.Select(item => item.Frequency).ToArray();
			AmplitudeSequence = nativeResults.Elements.Select(item => item.Amplitude).ToArray();
			PhaseSequence = nativeResults.Elements.Select(item => SaturatePhase(item.Phase)).ToArray();
			FrequencyMin = freqMin;
			FrequencyMax = freqMax;
			FrequencyStep = freqStep;
		}

		/// <summary>
		/// Arrays are stored by reference without length checks; phases are expected to be in units
		/// of π already, like those the other constructors produce.
		/// </summary>
		public FftResults(double[] freqSequece, double[] amplSequence, double[] phaseSequence, double freqMin, double freqMax, double freqStep)
		{
			FrequencySequence = freqSequece;
			AmplitudeSequence = amplSequence;
			PhaseSequence = phaseSequence;
			FrequencyMin = freqMin;
			FrequencyMax = freqMax;
			FrequencyStep = freqStep;
		}

		/// <summary>
		/// zeroValueIndex selects a reference result whose phase is subtracted from the average; -1
		/// means no reference.
		/// </summary>
		public FftResults(FftResults[] manyResults, int zeroValueIndex = -1)
		{
			// A null array, or one holding only null or empty results, gives empty sequences and
			// leaves the range fields at zero.
			if (manyResults == null || manyResults.All(IsNullOrEmpty))
			{
				FrequencySequence = new double[0];
				AmplitudeSequence = new double[0];
				PhaseSequence = new double[0];
				return;
			}

			// The frequency axis and range come from the first non-empty result. Every other
			// non-empty result is indexed up to its length without further checks.
			var firstNotEmptyResult = manyResults.First(item => !IsNullOrEmpty(item));
			FrequencySequence = firstNotEmptyResult.FrequencySequence;
			AmplitudeSequence = new double[FrequencySequence.Length];
			PhaseSequence = new double[FrequencySequence.Length];

			var phaseSumPoints = PhaseSequence.Select(item => new DoublePoint(0.0, 0.0)).ToArray();
			var notNullResultCount = 0;
			foreach (var result in manyResults)
			{
				if (IsNullOrEmpty(result))
				{
					continue;
				}

				for (var i = 0; i < FrequencySequence.Length; i++)
				{
					AmplitudeSequence[i] += result.AmplitudeSequence[i];
					var phaseRad = result.PhaseSequence[i];
					// Phase in units of π is turned back into radians and summed as a unit vector.
					// For example, 0.9π and -0.9π average to π rather than 0.
					phaseSumPoints[i] += new DoublePoint(Math.Cos(phaseRad * Math.PI), Math.Sin(phaseRad * Math.PI));
				}

				notNullResultCount++;
			}

			for (var i = 0; i < FrequencySequence.Length; i++)
			{
				AmplitudeSequence[i] /= notNullResultCount;
				// When the summed x is within double.Epsilon of zero, the averaged phase is set to
				// 0 regardless of y.
				var isXZero = Math.Abs(phaseSumPoints[i].X) <= double.Epsilon;
				var phaseRadAvg = isXZero ? 0 : Math.Atan2(phaseSumPoints[i].Y, phaseSumPoints[i].X);
				// Subtracts a reference spectrum's phase, e.g. avg 0.5pi minus reference 0.25pi
				// gives 0.25 after saturation. A null or empty reference is skipped.
				if (zeroValueIndex != -1 && !IsNullOrEmpty(manyResults[zeroValueIndex]))
				{
					var zeroValue = manyResults[zeroValueIndex].PhaseSequence[i];
					phaseRadAvg -= zeroValue * Math.PI;
				}

				PhaseSequence[i] = SaturatePhase(phaseRadAvg);
			}

			FrequencyMin = firstNotEmptyResult.FrequencyMin;
			FrequencyMax = firstNotEmptyResult.FrequencyMax;
			FrequencyStep = firstNotEmptyResult.FrequencyStep;
		}
		#endregion

		#region Properties

		public double[] FrequencySequence { get; }
		public double[] AmplitudeSequence { get; }
		public double[] PhaseSequence { get; }

		public double FrequencyMin { get; }
		public double FrequencyMax { get; }
		public double FrequencyStep { get; }

		public bool IsEmpty
		{
			get { return FrequencySequence.Length == 0; }
		}

		#endregion

		#region Methods

		public static bool IsNullOrEmpty(FftResults results)
		{
			return results == null || results.IsEmpty;
		}

		/// <summary>
		/// Divides radians by π and wraps the result into [-1, 1] in steps of 2. For example, 3π
		/// gives 3 and then 1; -1.5π gives -1.5 and then 0.5.
		/// </summary>
		private static double SaturatePhase(double phase)
		{
			var phaseRad = phase / Math.PI;
            while (phaseRad > 1.0)
            {
				phaseRad -= 2.0;
            }
            while (phaseRad < -1.0)
            {
				phaseRad += 2;
            }

			return phaseRad;
		}

		/// <summary>
		/// Header order matches the value order of ExtractCsvValuesAtIndex.
		/// </summary>
		public static IEnumerable<string> ExtractCsvHeaders(GraphPhysicalUnit unit)
		{
			var unitDesc = unit.GetDescription();
			return new[]
			{
				"Frequency [Hz]",
				"Amplitude " + unitDesc,
				"Phase [rad/PI]",
			};
		}

		/// <summary>
		/// index must lie within the three arrays; values are formatted with ToStringWithPoint.
		/// </summary>
		public IEnumerable<string> ExtractCsvValuesAtIndex(int index)
		{
			return new[]
			{
				FrequencySequence[index].ToStringWithPoint(),
				AmplitudeSequence[index].ToStringWithPoint(),
				PhaseSequence[index].ToStringWithPoint()
			};
		}

		/// <summary>
		/// Picks the first index holding the largest amplitude, since the strict &gt; keeps the
		/// earlier of equal values. An empty result yields three null strings.
		/// </summary>
		public IEnumerable<string> ExtractCsvValuesAtMaxAmplitude()
		{
            var maxAmpl = double.MinValue;
			var indexAtMaxAmpl = -1;
			for (var i = 0; i < AmplitudeSequence.Length; i++)
			{
                if (AmplitudeSequence[i] > maxAmpl)
                {
					maxAmpl = AmplitudeSequence[i];
					indexAtMaxAmpl = i;
                }
			}

			return indexAtMaxAmpl == -1 ? new string[3] : ExtractCsvValuesAtIndex(indexAtMaxAmpl);
		}
		#endregion
	}
}
