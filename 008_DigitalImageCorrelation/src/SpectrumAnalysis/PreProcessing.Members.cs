using System;
using System.Linq;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Values read from the raw signal itself, with no transform.
    /// </summary>
    public partial class PreProcessing
    {
        /// <summary>
        /// Minimum, maximum, peak (largest magnitude), peak to peak, root mean square and crest factor (peak / RMS) of
        /// the samples; NaN samples are left out.
        /// </summary>
        public static SignalInfo ComputeSignalInfo(double[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            double[] samples = data.Where(item => !double.IsNaN(item)).ToArray();
            if (samples.Length == 0)
                throw new ArgumentException("The signal holds no samples.", nameof(data));

            double min = samples.Min();
            double max = samples.Max();
            double peak = Math.Max(Math.Abs(min), Math.Abs(max));
            double rms = Math.Sqrt(samples.Average(item => item * item));
            return new SignalInfo
            {
                Min = min,
                Max = max,
                Peak = peak,
                PeakToPeak = max - min,
                Rms = rms,
                CrestFactor = rms > 0 ? peak / rms : 0,
            };
        }
    }
}
