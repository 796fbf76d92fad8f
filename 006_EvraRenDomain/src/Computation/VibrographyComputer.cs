/*
 * Computes frequency spectra of vibration signals and post-processes them into spectral densities
 * and octave-band spectra, and also offers static helpers for signal statistics, simulated waves
 * and resampling of fullfield data. Each FFT builds a SpectrumAnalyzer from the presentation
 * settings, run on the caller's time step and data length. PerformFft stores the resulting spectra
 * in _lastComputedData. ComputeSpectralDensity and ComputeOctaveBandsSpectrum only read that
 * stored state, so one of the PerformFft overloads must run before either of them. The static
 * helpers share no state with the FFT path.
 */
using System;
using System.Linq;

using Sobriety.Geometry;
using SpectrumAnalysis;

using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation
{
	/// <summary>
	/// Computes FFT and other things needed for vibrography.
	/// </summary>
	public class VibrographyComputer
	{
		/// <summary>
		/// Read once when the instance is created, so settings changed later are not seen by this
		/// instance.
		/// </summary>
		private readonly PresentationSettings _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();

		/// <summary>
		/// Holds one spectrum for each non-empty sequence from the most recent PerformFft call, and
		/// each call replaces it. The later post-processing always works on this latest result.
		/// </summary>
		private FrequencySpectrum[] _lastComputedData; // if null, FFT has not been computed yet

	    private SpectrumAnalyzerSettings GetAnalyzerSettings(int dataLength, double timeStepMs)
	    {
            // The returned object is modified below. The data window always starts at index 0 and
            // covers the whole sequence.
            SpectrumAnalyzerSettings settings = _presentationSettings.VibrographyParameters.BaseSettings.Clone();
            settings.DataStart = 0;
            settings.DataLength = dataLength;
            settings.TimeStep = timeStepMs;

            // Set optimal window size for the selected method
	        if (settings.Method != ComputationMethod.Welch)
	        {
                // Rounds the length down to an even number, e.g. 1001 samples gives a window of
                // 1000 and 1000 gives 1000. For Welch the window size from the base settings is
                // kept.
                settings.WindowSize = dataLength - (dataLength % 2);
            }

            return settings;
	    }

	    public DataTypes.Vibrography.FftResults PerformFft(double[] data, double timeStepMs)
		{
			// The analyzer is disposed at the end of the block, so its frequency range is read
			// into the result before leaving it.
			using (var analyzer = new SpectrumAnalyzer(GetAnalyzerSettings(data.Length, timeStepMs)))
			{
				_lastComputedData = new[] { analyzer.Calculate(data) };
				return new DataTypes.Vibrography.FftResults(
					_lastComputedData[0],
					analyzer.MinMeasuredFrequency, analyzer.MaxMeasuredFrequency, analyzer.MeasuredFrequenciesStep);
			}
		}

		public DataTypes.Vibrography.FftResults[] PerformFft(double[][] data, double timeStepMs)
        {
            // Null and empty sequences are dropped before analysis. The analyzer settings use only
            // the length of the first remaining sequence.
            double[][] nonEmptyData = data.Where(item => item != null && item.Length != 0).ToArray();
            if (nonEmptyData.Length == 0)
            {
                throw new ArgumentException("There are no valid data present among the input sequences!");
            }

            using (var analyzer = new SpectrumAnalyzer(GetAnalyzerSettings(nonEmptyData[0].Length, timeStepMs)))
			{
                _lastComputedData = analyzer.Calculate(nonEmptyData);

                // The output keeps the input positions. j walks the computed spectra and advances
                // only on non-empty inputs, e.g. data = [a, null, b] gives [spectrum of a, null,
                // spectrum of b].
                var outputData = new DataTypes.Vibrography.FftResults[data.Length];
                int j = 0;
			    for (int i = 0; i < data.Length; i++)
			    {
			        if (data[i] != null && data[i].Length != 0)
			        {
			            outputData[i] = new DataTypes.Vibrography.FftResults(
			                _lastComputedData[j],
			                analyzer.MinMeasuredFrequency, analyzer.MaxMeasuredFrequency, analyzer.MeasuredFrequenciesStep);
			            j++;
			        }
			        else
			        {
			            outputData[i] = null;
			        }
			    }

				return outputData;
			}
		}

		public DataTypes.Vibrography.SpectralResults ComputeSpectralDensity()
		{
			// A spectrum stored by an earlier PerformFft is required.
			if (_lastComputedData == null)
			{
				throw new InvalidOperationException("FFT is not computed yet!");
			}

			return new DataTypes.Vibrography.SpectralResults(
				_lastComputedData.Select(PostProcessing.ComputeSpectralDensities).ToArray());
		}

		public DataTypes.Vibrography.SpectralResults ComputeOctaveBandsSpectrum()
		{
			if (_lastComputedData == null)
			{
				throw new InvalidOperationException("FFT is not computed yet!");
			}

			// Band centers are recomputed from the settings on every call, using the first nominal
			// center, the octave fraction and the upper center limit.
			var octaveBandsParams = _presentationSettings.VibrographyParameters.OctaveAnalysisParameters;
		    double[] octaveBands = PostProcessing.ComputeOctaveBands(
		        octaveBandsParams.FirstNominalCenter,
		        octaveBandsParams.OctaveFraction,
		        octaveBandsParams.MaxAllowedCenter);

			// An OctaveAnalysisResults object is returned through the SpectralResults return type.
			// Each stored spectrum is mapped onto the same set of bands.
			return new DataTypes.Vibrography.OctaveAnalysisResults(
				_lastComputedData.Select(item => PostProcessing.ComputeOctaveBandSpectrum(item, octaveBands)).ToArray());
		}

	    /// <summary>
	    /// Computes only certain information which is present in the raw data (e.g. DC component, RMS, max value).
	    /// No FFT is performed.
	    /// </summary>
	    /// <param name="data"></param>
	    /// <returns></returns>
	    public static DataTypes.Vibrography.SignalInfoResults ComputeSignalInfo(double[][] data)
	    {
            // Null and empty sequences are skipped here too. The result can therefore hold fewer
            // entries than the input, and positions are not preserved.
            return new DataTypes.Vibrography.SignalInfoResults(
                data.Where(item => item != null && item.Length != 0)
                    .Select(PreProcessing.ComputeSignalInfo)
                    .ToArray());
        }

		#region Vibrography simulation

        /// <summary>
        /// returns an sinusoid with the given properties at given timestamps
        /// </summary>
        /// <param name="times"></param>
        /// <param name="average"></param>
        /// <param name="amplitude"></param>
        /// <param name="phase"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        static double[] ComputeWave(double[] times, double average, double amplitude, double phase, double frequency)
        {
            if (times == null)
                throw new ArgumentNullException(nameof(times));

            double[] result = new double[times.Length];

            for(int i = 0; i < times.Length; i++)
                result[i] = average + amplitude * Math.Cos(phase * Math.PI + 2 * Math.PI * times[i] * frequency);

            return result;
        }

        /// <summary>
        /// returns one period of data for each arm from the given averages, amplitudes and phases.
        /// calculating more than one period makes no sense, one period is subsampled
        /// at the given resolution, the other period values can be computed from
        /// this by offset and repitition
        /// </summary>
        public static double[][] ComputeWaves(double?[] averages, double?[] amplitudes, double?[] phases, double frequency, int resolution)
        {
            if (averages == null)
                throw new ArgumentNullException(nameof(averages));
            if (amplitudes == null)
                throw new ArgumentNullException(nameof(amplitudes));
            if (phases == null)
                throw new ArgumentNullException(nameof(phases));

            if (averages.Length != amplitudes.Length)
                throw new ArgumentException("Lengths of averages and amplitudes must match!");
            if (averages.Length != phases.Length)
                throw new ArgumentException("Lengths of averages and phases must match!");
            if (frequency <= 0.0)
                throw new ArgumentOutOfRangeException(nameof(frequency));

            // one array per arm
            double[][] results = new double[averages.Length][];

            double period = 1.0 / frequency;
            // Evenly spaced samples over one period, with the period's end excluded. For example,
            // resolution 4 and frequency 2 Hz give a period of 0.5 and times 0, 0.125, 0.25,
            // 0.375.
            double[] times = Enumerable.Range(0, resolution).Select(item => (double)item / resolution * period).ToArray();

            for (int arm = 0; arm < results.Length; arm++)
            {
                double? average = averages[arm], amplitude = amplitudes[arm], phase = phases[arm];
                // An arm with any missing parameter gets an empty array instead of a wave, while
                // the other arms are still computed.
                results[arm] = average != null && amplitude != null && phase != null
                    ? ComputeWave(times, (double)average, (double)amplitude, (double)phase, frequency)
                    : new double[0];
            }

            return results;
        }

        #endregion

        #region Fullfield data postprocessing

        /// <summary>
        /// Centered, unified (resampled) data
        /// </summary>
        /// <param name="times"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Sobriety.Geometry.Point2<double>[][] UnifyFullfieldData(double[] times, double?[][] values)
        {
            if (times == null)
                throw new ArgumentNullException(nameof(times));
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            LegacyContract.Requires<ArgumentException>(values.Length != 0);
            LegacyContract.Requires<ArgumentNullException>(values[0] != null, "values[0]");
            // With fewer than two timestamps no resampling is done. The result is an array of
            // values.Length null entries.
            if (times.Length < 2)
                return new Point2<double>[values.Length][];

            DataUnifierOptions options = new DataUnifierOptions();
            // The default window is capped at half the number of timestamps, e.g. 10 timestamps
            // allow at most 5.
            options.WindowSize = Math.Min(options.WindowSize, times.Length / 2);

            var result = DataUnifier.Unify(times, values, options);
            // The unifier is expected to return exactly one resampled series per input series.
            LegacyContract.Assert(result != null && result.Length == values.Length);
            return result;
        }
        #endregion
    }
}
