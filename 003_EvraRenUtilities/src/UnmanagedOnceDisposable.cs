/*
 * Base class following the Dispose(bool) pattern. An explicit Dispose releases managed and
 * unmanaged resources and suppresses finalization, while the finalizer releases only unmanaged
 * ones. A second Dispose throws InvalidOperationException.
 */
using System;
using System.Threading;

namespace EvraRen.Utilities
{
    public abstract class UnmanagedOnceDisposable : IDisposable
    {
        private int _objectDisposed;

        protected abstract void DisposeManagedResources();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Interlocked.CompareExchange(ref _objectDisposed, 1, 0) == 1)
            {
                // The check runs before any cleanup, so a repeated call releases nothing twice.
                throw new InvalidOperationException("The object has already been disposed once.");
            }

            if (disposing)
            {
                DisposeManagedResources();
            }

            DisposeUnmanagedResources();
        }

        protected virtual void DisposeUnmanagedResources()
        {
        }

        ~UnmanagedOnceDisposable()
        {
            Dispose(false);
        }
    }
}
