/*
 * Owns a native scene-point tracker pointer and releases it through the dispose pattern. The
 * private constructor refuses null, and the private GetNative returns the pointer or throws
 * ObjectDisposedException once it is null. Dispose() goes through Dispose(true) and
 * DisposeManaged, which frees a live pointer and sets IsDisposed, then suppresses finalization.
 * The finalizer frees the native side through Dispose(false) without setting IsDisposed.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Провайдер точек, определяющих положение заданных точек сцены на итерации регистрации.
    /// </summary>
    public partial class ScenePointTracker : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native tracker owned here. It is null only after release, since the constructor refuses
        /// null.
        /// </summary>
        unsafe private dic.IScenePointTracker* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private ScenePointTracker(dic.IScenePointTracker* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.IScenePointTracker* GetNative()
        {
            // Read once into a local so the check and the returned value refer to the same
            // pointer.
            dic.IScenePointTracker* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("ScenePointTracker");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // A wrapper that has already lost its pointer is not released again or re-marked.
            if (this.m_native != null)
            {
                DisposeUnmanaged();
                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Индикатор освобождения управляемых ресурсов.
        /// </summary>
        public bool IsDisposed
        {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this._isDisposed; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this._isDisposed = value; }
        }

        /// <summary>
        /// Индикатор освобождения неуправляемых ресурсов.
        /// </summary>
        public bool IsFinilized
        {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this._isFinilized; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this._isFinilized = value; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
            {
                DisposeUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit release the finalizer must not run Dispose(false) again, so it is
            // suppressed here.
            GC.SuppressFinalize(this);
        }

        ~ScenePointTracker()
        {
            this.Dispose(false);
        }
    }
}
