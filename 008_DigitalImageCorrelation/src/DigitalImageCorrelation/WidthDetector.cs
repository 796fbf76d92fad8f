/*
 * Owns a native width-detector pointer and releases it through the dispose pattern. The private
 * constructor refuses null, and the private GetNative returns the pointer or throws
 * ObjectDisposedException once it is null. Release calls the native dispose function and then the
 * native delete function on the same pointer. It then clears the field and sets IsFinilized.
 * Dispose() also sets IsDisposed and suppresses finalization, while the finalizer reaches the same
 * release through Dispose(false).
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
    /// Инструмент для поиска ширины трещин.
    /// </summary>
    public partial class WidthDetector : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native detector owned here. It is null only after release.
        /// </summary>
        unsafe private dic.WidthDetector* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private WidthDetector(dic.WidthDetector* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.WidthDetector* GetNative()
        {
            dic.WidthDetector* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("WidthDetector");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            if (this.m_native != null)
            {
                // IsDisposed is set only after a live pointer has been released.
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
            dic.WidthDetector* liveNative;
            dic.WidthDetector* native = this.m_native;
            if (native != null)
            {
                // The pointer is copied before the native calls so both of them receive the same
                // value even though m_native is cleared afterwards.
                liveNative = native;
                // Dispose runs before delete; reversing the two would hand a freed object to the
                // dispose call.
                Utils.dispose_DigitalImageCorrelation_WidthDetector_PTR( liveNative);
                Utils.delete_DigitalImageCorrelation_WidthDetector_PTR( liveNative);
            }
            // Cleared even when already null, so a repeat call skips the native calls and
            // GetNative throws.
            this.m_native = null;
            this.IsFinilized = true;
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
            // Keeps the finalizer from releasing the detector a second time.
            GC.SuppressFinalize(this);
        }

        ~WidthDetector()
        {
            this.Dispose(false);
        }
    }
}
