using System;
using System.Collections.Generic;
using System.Linq;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Spectral densities and octave band spectra computed from an amplitude spectrum (one-sided peak amplitudes).
    /// </summary>
    public partial class PostProcessing
    {
        /// <summary>
        /// One element per spectrum bin: the mean power of the bin's sinusoid (amplitude² / 2) and its energy over the
        /// analysed record (power / frequency step, the record lasting 1 / step).
        /// </summary>
        public static PeriodogramElement[] ComputeSpectralDensities(FrequencySpectrum spectrum)
        {
            if (spectrum == null)
                throw new ArgumentNullException(nameof(spectrum));

            FrequencySpectrumElement[] elements = spectrum.Elements;
            double step = elements.Length > 1 ? elements[1].Frequency - elements[0].Frequency : 1;
            return elements.Select(item =>
            {
                double power = item.Amplitude * item.Amplitude / 2;
                return new PeriodogramElement
                {
                    Frequency = item.Frequency,
                    Amplitude = item.Amplitude,
                    Phase = item.Phase,
                    Power = power,
                    Energy = power / step,
                };
            }).ToArray();
        }

        /// <summary>
        /// The nominal centres of the 1/<paramref name="octaveFraction"/> octave bands from <paramref name="firstNominalCenter"/>
        /// up to <paramref name="maxAllowedCenter"/>: each centre is 2^(1/fraction) times the one before.
        /// </summary>
        public static double[] ComputeOctaveBands(double firstNominalCenter, int octaveFraction, double maxAllowedCenter)
        {
            if (firstNominalCenter <= 0)
                throw new ArgumentOutOfRangeException(nameof(firstNominalCenter));
            if (octaveFraction <= 0)
                throw new ArgumentOutOfRangeException(nameof(octaveFraction));

            var centers = new List<double>();
            for (int k = 0; ; k++)
            {
                double center = firstNominalCenter * Math.Pow(2, (double)k / octaveFraction);
                if (center > maxAllowedCenter)
                    break;
                centers.Add(center);
            }
            return centers.ToArray();
        }

        /// <summary>
        /// One element per band: the power of the spectrum bins between the band's edges (half a band step below and
        /// above its centre) summed up, the energy likewise, and the amplitude of a sinusoid of that power.
        /// </summary>
        public static PeriodogramElement[] ComputeOctaveBandSpectrum(FrequencySpectrum spectrum, double[] octaveBands)
        {
            if (octaveBands == null)
                throw new ArgumentNullException(nameof(octaveBands));

            PeriodogramElement[] densities = ComputeSpectralDensities(spectrum);
            double halfStep = Math.Sqrt(octaveBands.Length > 1 ? octaveBands[1] / octaveBands[0] : 2);
            return octaveBands.Select(center =>
            {
                PeriodogramElement[] inBand = densities.Where(item => item.Frequency >= center / halfStep && item.Frequency < center * halfStep).ToArray();
                double power = inBand.Sum(item => item.Power);
                return new PeriodogramElement
                {
                    Frequency = center,
                    Power = power,
                    Energy = inBand.Sum(item => item.Energy),
                    Amplitude = Math.Sqrt(2 * power),
                };
            }).ToArray();
        }
    }
}
