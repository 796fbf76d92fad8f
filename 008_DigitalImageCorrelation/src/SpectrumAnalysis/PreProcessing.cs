/*
 * Disposable pre-processing class whose private constructor lets only code inside the class create
 * instances. Both cleanup methods here are empty. Dispose(true) calls neither of them, and
 * Dispose(false) calls only cleanup_not_namaged.
 */
using System;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Performs pre-processing that is not related directly to specific signal analysis.
    /// </summary>
    public partial class PreProcessing : IDisposable
    {
        private PreProcessing()
        {
        }

        private void cleanup()
        {
        }
        private void cleanup_not_namaged()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                this.cleanup_not_namaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
