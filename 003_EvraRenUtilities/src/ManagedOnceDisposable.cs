/*
 * Base class whose Dispose runs DisposeManagedResources exactly once. The interlocked flag lets
 * only the first of any concurrent callers through, and every later call throws
 * InvalidOperationException. There is no finalizer.
 */
using System;
using System.Threading;

namespace EvraRen.Utilities
{
    public abstract class ManagedOnceDisposable : IDisposable
    {
        private long _objectDisposed;

        protected abstract void DisposeManagedResources();

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Interlocked.CompareExchange(ref _objectDisposed, 1, 0) == 1)
            {
                throw new InvalidOperationException("The object has already been disposed once.");
            }

            if (disposing)
            {
                DisposeManagedResources();
            }
        }
    }
}
