/*
 * Wraps a native frequency spectrum pointer so managed code can read its elements and then release
 * it. The pointer comes in through the internal constructor and stays in m_native until cleanup.
 * Dispose() frees it through cleanup, and the finalizer frees it through cleanup_not_namaged. Both
 * leave m_native null, after which GetNative throws ObjectDisposedException. Release deletes the
 * buffer's items before it deletes the spectrum itself.
 */
using System;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Represents Frequency Spectrum.
    /// </summary>
    public unsafe class FrequencySpectrum : IDisposable
    {
        private bool m_isDisposed;
        private bool m_isFinilized;
        private SpectrumAnalysis_native.FrequencySpectrum* m_native;

        /// <summary>
        /// Private and empty, so every instance comes from the internal constructor, which has a
        /// non-null pointer.
        /// </summary>
        private FrequencySpectrum()
        {
        }
        internal FrequencySpectrum(SpectrumAnalysis_native.FrequencySpectrum* instance) 
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            m_native = instance;
        }

        internal SpectrumAnalysis_native.FrequencySpectrum* GetNative()
        {
            SpectrumAnalysis_native.FrequencySpectrum* result = m_native;
            if (result == null)
                throw new ObjectDisposedException("FrequencySpectrum");

            return result;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the<see cref="FrequencySpectrum"/> is reclaimed by garbage collection.
        /// </summary>
        private unsafe void cleanup()
        {
            // This guard makes a second Dispose() do nothing, and IsDisposed is set only when a
            // pointer was actually released.
            if (m_native != null)
            {
                cleanup_not_namaged();
                m_isDisposed = true;
            }
        }

        /// <summary>
        /// IsDisposed is set on the Dispose() path and IsFinilized on every release; the setters
        /// change only the flag and release nothing.
        /// </summary>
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
            SpectrumAnalysis_native.FrequencySpectrum* native;

            SpectrumAnalysis_native.FrequencySpectrum* tmp = m_native;
            if (tmp != null)
            {
                native = tmp;

                ((std.NativeBuffer*)native)->DeleteAllItems(); 
                
                // Runs after the items have been deleted through the same pointer seen as a native
                // buffer; m_native is then cleared, even when it was already null.
                FrequencySpectrumNaive_API.slow_delete(native);
            }
            m_native = null;
            m_isFinilized = true;
        }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <value>The elements.</value>
        public unsafe FrequencySpectrumElement[] Elements
        {
            get
            {
                // Each read builds a new array and a new FrequencySpectrumElement wrapper for
                // every item pointer the native collection returns.
                return Array.ConvertAll(FrequencySpectrumNaive_API.getCollectionP((std.NativeBuffer*)m_native), item => new FrequencySpectrumElement((SpectrumAnalysis_native.FrequencySpectrumElement*)item));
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
            GC.SuppressFinalize(this);
        }

        ~FrequencySpectrum()
        {
            this.Dispose(false);
        }
    }
}
