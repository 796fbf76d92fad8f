/*
 * Wraps one native spectrum element and exposes its frequency, amplitude and phase, which are read
 * from the native struct on each access. The wrapper owns its pointer. Dispose() releases it
 * through cleanup, which also sets IsDisposed, while the finalizer goes straight to
 * cleanup_not_namaged. Both paths null m_native and set IsFinilized, after which GetNative throws
 * ObjectDisposedException.
 */
using System;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Represents element of Frequency Spectrum.
    /// </summary>
    public unsafe class FrequencySpectrumElement : IDisposable
    {
        private bool m_isDisposed;
        private bool m_isFinilized;
        private SpectrumAnalysis_native.FrequencySpectrumElement* m_native;

        /// <summary>
        /// Private, so a wrapper exists only around a non-null pointer passed to the internal
        /// constructor.
        /// </summary>
        private FrequencySpectrumElement()
        {
        }
        internal FrequencySpectrumElement(SpectrumAnalysis_native.FrequencySpectrumElement* instance) 
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            m_native = instance;
        }

        internal SpectrumAnalysis_native.FrequencySpectrumElement* GetNative()
        {
            SpectrumAnalysis_native.FrequencySpectrumElement* result = m_native;
            if (result == null)
                throw new ObjectDisposedException("FrequencySpectrumElement");

            return result;
        }

        private unsafe void cleanup()
        {
            // Skipped once the pointer is released, so repeated Dispose() calls do nothing and
            // IsDisposed keeps the value the first call gave it.
            if (m_native != null)
            {
                cleanup_not_namaged();
                m_isDisposed = true;
            }
        }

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

        private unsafe void cleanup_not_namaged()
        {
            if (m_native != null)
            {
                FrequencySpectrumElementNaive_API.slow_delete(m_native);
            }
            // Cleared even when it is already null, so the finalizer path and a later Dispose()
            // never delete the same pointer twice.
            m_native = null;
            m_isFinilized = true;
        }

        /// <summary>
        /// Gets frequency.
        /// </summary>
        /// <value>The frequency.</value>
        public unsafe double Frequency
        {
            get
            {
                // The value is read live from native memory each time, not cached in the wrapper.
                return m_native->Frequency;
            }
        }

        /// <summary>
        /// Gets the amplitude.
        /// </summary>
        public unsafe double Amplitude
        {
            get
            {
                return m_native->Amplitude;
            }
        }

        /// <summary>
        /// Gets the phase in radians.
        /// </summary>
        public unsafe double Phase
        {
            get
            {
                return m_native->Phase;
            }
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
                this.cleanup_not_namaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppresses the finalizer because the pointer has already been released.
            GC.SuppressFinalize(this);
        }

        ~FrequencySpectrumElement()
        {
            this.Dispose(false);
        }
    }
}
