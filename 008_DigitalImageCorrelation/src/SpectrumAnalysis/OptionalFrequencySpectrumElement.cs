/*
 * Wraps a native optional spectrum element and exposes only its frequency, read from the native
 * struct on every get. Release follows the same split as the other element wrappers. Dispose()
 * goes through cleanup, which also sets IsDisposed, and the finalizer calls cleanup_not_namaged
 * directly. Both leave m_native null, so GetNative then throws ObjectDisposedException.
 */
using System;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Represents optional element of Frequency Spectrum.
    /// </summary>
    public unsafe class OptionalFrequencySpectrumElement : IDisposable
    {
        private bool m_isDisposed;
        private bool m_isFinilized;
        private SpectrumAnalysis_native.OptionalFrequencySpectrumElement* m_native;

        /// <summary>
        /// Private and empty; construction goes through the internal constructor, which rejects a
        /// null pointer.
        /// </summary>
        private OptionalFrequencySpectrumElement()
        {
        }
        internal OptionalFrequencySpectrumElement(SpectrumAnalysis_native.OptionalFrequencySpectrumElement* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            m_native = instance;
        }

        internal SpectrumAnalysis_native.OptionalFrequencySpectrumElement* GetNative()
        {
            SpectrumAnalysis_native.OptionalFrequencySpectrumElement* result = m_native;
            if (result == null)
                throw new ObjectDisposedException("OptionalFrequencySpectrumElement");

            return result;
        }

        /// <summary>
        /// Releases unmanaged resources
        /// </summary>
        private unsafe void cleanup()
        {
            // The null check makes repeated disposal harmless and leaves IsDisposed unset when
            // nothing was held.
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
                OptionalFrequencySpectrumElementNaive_API.slow_delete(m_native);
            }
            // Cleared unconditionally, so this wrapper hands a pointer to slow_delete at most
            // once.
            m_native = null;
            m_isFinilized = true;
        }

        /// <summary>
        /// Gets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        public unsafe double Frequency
        {
            get
            {
                return m_native->Frequency;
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
            // Called after release so the finalizer will not run Dispose(false) again.
            GC.SuppressFinalize(this);
        }

        ~OptionalFrequencySpectrumElement()
        {
            this.Dispose(false);
        }
    }
}
