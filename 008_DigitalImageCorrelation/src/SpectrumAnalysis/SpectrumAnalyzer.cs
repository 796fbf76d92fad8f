/*
 * Manages a native spectrum analyzer pointer and reads its measured frequency range and step
 * straight from the native API. Also defines AdvancedNdftAnalyzer, which checks its phase count,
 * creates its native analyzer and hands it to the NdftAnalyzer base.
 */
using System;

namespace SpectrumAnalysis
{
    public unsafe partial class SpectrumAnalyzer : IDisposable
    {
        private unsafe SpectrumAnalysis_native.SpectrumAnalyzer* m_native;

        /// <summary>
        /// Dispose(true) and the finalizer's Dispose(false) both arrive here, so both paths release
        /// in the same way.
        /// </summary>
        private void cleanup()
        {
            cleanup_not_namaged();
        }

        public double MaxMeasuredFrequency
        {
            // Each get calls into the native API with the held pointer, and no value is cached.
            get { return SpectrumAnalyzerNaive_API.MaxMeasuredFrequency(m_native); }
        }

        public double MinMeasuredFrequency
        {
            get { return SpectrumAnalyzerNaive_API.MinMeasuredFrequency(m_native); }
        }

        public double MeasuredFrequenciesStep
        {
            get { return SpectrumAnalyzerNaive_API.MeasuredFrequenciesStep(m_native); }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cleanup();
            }
            else
            {
                this.cleanup();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SpectrumAnalyzer()
        {
            this.Dispose(false);
        }
    }

    /// <summary>
    /// Analyzer with Spectral Estimation for Unevenly sampled data based on Autoregressive and Sine Wave Fitting - suited for low sample count.
    /// </summary>
    public class AdvancedNdftAnalyzer : NdftAnalyzer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedNdftAnalyzer"/> class.
        /// </summary>
        /// <param name="numberOfAnalyzedPhases">Size of tested autoregressive table.</param>
        public unsafe AdvancedNdftAnalyzer(int numberOfAnalyzedPhases)
            : base((SpectrumAnalysis_native.NdftAnalyzer*)Create(numberOfAnalyzedPhases))
        {
           
        }
        /// <summary>
        /// Runs in the base-constructor initializer, so invalid input throws before the object
        /// exists. The odd check comes first and the minimum is 4, so the smallest accepted count
        /// is 5: 4 fails as even, and 5 passes both checks.
        /// </summary>
        private unsafe static SpectrumAnalysis_native.AdvancedNdftAnalyzer* Create(int numberOfAnalyzedPhases)
        {
            if (numberOfAnalyzedPhases % 2 == 0)
                throw new ArgumentException("numberOfAnalyzedPhases must be odd.");

            if (numberOfAnalyzedPhases < 4)
                throw new ArgumentException("numberOfAnalyzedPhases must at least 4.");

            return AdvancedNdftAnalyzerNaive_API.Create(numberOfAnalyzedPhases);
        }
    }
}
