using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Деформационное состояние тепловой зоны зафиксированной в виде двумерной сетки.
    /// </summary>
    public class SurfaceDeformation : IDeformation, IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        unsafe private dic.SurfaceDeformation* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe internal SurfaceDeformation(dic.SurfaceDeformation* instance)
        {
            // A null pointer is rejected so that a null m_native only ever means the instance has
            // been disposed.
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe internal dic.SurfaceDeformation* GetNative()
        {
            dic.SurfaceDeformation* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("SurfaceDeformation");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            if (this.m_native != null)
            {
                // IsDisposed is set only when something was actually released, so repeated Dispose
                // calls change nothing.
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

        unsafe private void DisposeUnmanaged()
        {
            // The pointer is read once, freed, then cleared, so a second call finds null and never
            // frees the same memory twice.
            dic.SurfaceDeformation* native = this.m_native;
            if (native != null)
                Utils.delete_SurfaceDeformation_PTR( native);
            this.m_native = null;
            // IsFinilized is set even when nothing was freed, so on its own it does not show that
            // a native object ever existed.
            this.IsFinilized = true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
            {
                // On the finalizer path only native memory is released and IsDisposed stays false.
                DisposeUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
