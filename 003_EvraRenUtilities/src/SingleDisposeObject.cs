using System;
using System.Threading;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Releases its managed resources on the first Dispose; later calls do nothing.
    /// </summary>
    public abstract class SingleDisposeObject : IDisposable
    {
        private int _disposed;

        public bool IsDisposed => _disposed != 0;

        protected abstract void DisposeManagedResources();

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                DisposeManagedResources();
            }
        }
    }

    /// <summary>
    /// A <see cref="SingleDisposeObject"/> that states from which threads it may be used.
    /// </summary>
    public abstract class SingleDisposeThreadObject : SingleDisposeObject
    {
        protected SingleDisposeThreadObject(ThreadAccessCheckerMode mode)
        {
            AccessMode = mode;
        }

        public ThreadAccessCheckerMode AccessMode { get; }
    }

    /// <summary>
    /// A <see cref="SingleDisposeThreadObject"/> of which the program holds one instance at a time.
    /// </summary>
    public abstract class SingleDisposeThreadInstanceObject : SingleDisposeThreadObject
    {
        protected SingleDisposeThreadInstanceObject(ThreadAccessCheckerMode mode) : base(mode)
        {
        }
    }

    /// <summary>
    /// A lock that is taken only if it is free: a thread never waits for it, and a thread that
    /// holds it cannot take it again.
    /// </summary>
    public sealed class SingleTryLock
    {
        private int _taken;

        /// <summary>
        /// Returns an unlocker that frees the lock when disposed, or null when the lock is taken.
        /// </summary>
        public IDisposable TryAcquireWithUnlocker()
        {
            return Interlocked.CompareExchange(ref _taken, 1, 0) == 0 ? new Unlocker(this) : null;
        }

        private sealed class Unlocker : IDisposable
        {
            private SingleTryLock _owner;

            public Unlocker(SingleTryLock owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref _owner, null)?.Release();
            }
        }

        private void Release()
        {
            Interlocked.Exchange(ref _taken, 0);
        }
    }

    /// <summary>
    /// Base of the classes of which the program makes one instance; a second live instance is logged.
    /// </summary>
    public abstract class SingleInstanceClass<T> where T : class
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(SingleInstanceClass<T>));
        private static readonly WeakReference LastInstance = new WeakReference(null);

        protected SingleInstanceClass()
        {
            if (LastInstance.IsAlive)
            {
                Log.Warn("Another instance of " + typeof(T).Name + " is still alive.");
            }
            LastInstance.Target = this;
        }
    }
}
