/*
 * Owns a native deformation-recomputer pointer and frees it through the dispose pattern. The
 * private constructor stores a non-null pointer, and the private GetNative returns it or throws
 * ObjectDisposedException once it is null. Dispose() goes through Dispose(true) and DisposeManaged
 * and then suppresses finalization. The finalizer reaches DisposeUnmanaged directly through
 * Dispose(false).
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public partial class DeformationRecomputer : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Null only after release, because constructing with null throws.
        /// </summary>
        unsafe private dic.IDeformationRecomputer* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private DeformationRecomputer(dic.IDeformationRecomputer* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.IDeformationRecomputer* GetNative()
        {
            dic.IDeformationRecomputer* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("DeformationRecomputer");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // IsDisposed is set only after a live pointer has gone through DisposeUnmanaged; an
            // exception there leaves it false.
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
            // The finalizer passes false, so that path never sets IsDisposed.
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
            // Keeps the finalizer from releasing the pointer again after an explicit Dispose().
            GC.SuppressFinalize(this);
        }

        ~DeformationRecomputer()
        {
            this.Dispose(false);
        }
    }
}
