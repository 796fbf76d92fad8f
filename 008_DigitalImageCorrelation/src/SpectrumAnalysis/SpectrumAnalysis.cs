/*
 * Declares the library's shared value types and the base wrapper for native non-uniform DFT
 * analyzers. ValueTimePair is an immutable pair of time and value, and the two enums list window
 * functions and computation methods. NdftAnalyzer owns a native analyzer pointer that derived
 * classes supply through its internal constructor. Release follows the Dispose/finalizer split
 * used across the library, after which GetNative throws ObjectDisposedException.
 */
using System;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Structure that describes time and value pair.
    /// </summary>
    public struct ValueTimePair
    {
        /// <summary>Time instant.</summary>
        public readonly double Time;
        /// <summary>Value at time instant.</summary>
        public readonly double Value;

        /// <summary>
        /// Both fields are readonly, so a pair can be set only here; the parameterless default
        /// leaves Time and Value at 0.
        /// </summary>
        public ValueTimePair(double time, double value)
        {
            this.Time = time;
            this.Value = value;
        }
    }

    public enum WindowFunctionType
    {
        /// <summary>
        /// None is the first member, so a default WindowFunctionType value is None.
        /// </summary>
        None,
        Bartlett,
        FlatTop,
        Hamming,
        Hanning,
        Parzen
    }

    public enum ComputationMethod
    {
        /// <summary>
        /// Autoregressive is the first member, so it is the default ComputationMethod value.
        /// </summary>
        Autoregressive,
        SineWave,
        Welch
    }

    /// <summary>
    /// Spectral Estimation for Unevenly sampled data based on Autoregressive and Sine Wave Fitting - suited for high sample count.
    /// </summary>
    public abstract unsafe partial class NdftAnalyzer : IDisposable
    {
        #region private
        
        private void cleanup()
        {
            // Only a held pointer is released and marks IsDisposed, so a second Dispose() does
            // nothing.
            if (m_native != null)
            {
                cleanup_not_namaged();
                this.m_isDisposed = true;
            }
        }
        #endregion
        #region internal

        /// <summary>
        /// Internal and called from derived constructors; a null pointer is rejected here, so a
        /// failed native creation shows up as ArgumentNullException.
        /// </summary>
        internal NdftAnalyzer(SpectrumAnalysis_native.NdftAnalyzer* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            m_native = instance;
        }
        internal SpectrumAnalysis_native.NdftAnalyzer* GetNative()
        {
            SpectrumAnalysis_native.NdftAnalyzer* result = m_native;
            if (result == null)
                throw new ObjectDisposedException("NdftAnalyzer");

            return result;
        }
        #endregion

        #region Pablic
        public bool IsDisposed
        {
            get { return m_isDisposed; }
            set { m_isDisposed = value; }
        }
        public bool IsFinilized
        {
            get { return m_isFinilized; }
            set { m_isFinilized = value; }
        }

        #endregion

        #region INIsposable
        private bool m_isDisposed = false;
        private bool m_isFinilized = false;

        private SpectrumAnalysis_native.NdftAnalyzer* m_native;

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="NdftAnalyzer"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cleanup();
            }
            else
            {
                this.cleanup_not_namaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NdftAnalyzer()
        {
            this.Dispose(false);
        }
        #endregion
    }
}

namespace Impl
{
    internal struct DefaultTimePairHolder
    {
        /// <summary>
        /// Static default pair with Time and Value both 0.
        /// </summary>
        public static SpectrumAnalysis.ValueTimePair DefaultTimePair = new SpectrumAnalysis.ValueTimePair();
    }
}
