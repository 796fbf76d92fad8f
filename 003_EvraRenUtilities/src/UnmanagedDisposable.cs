/*
 * Base class that releases managed and then unmanaged resources on the first Dispose and ignores
 * later calls. If Dispose is never called, the finalizer releases only the unmanaged resources.
 */
using System;
using System.Threading;

namespace EvraRen.Utilities
{
    public abstract class UnmanagedDisposable : IDisposable
    {
        private int _disposed;

        protected abstract void DisposeManagedResources();

        public void Dispose()
        {
            if (Interlocked.CompareExchange(ref _disposed, 1, 0) == 0)
            {
                DisposeManagedResources();
                DisposeUnmanagedResources();
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void DisposeUnmanagedResources()
        {
        }

        ~UnmanagedDisposable()
        {
            DisposeUnmanagedResources();
        }
    }
}
