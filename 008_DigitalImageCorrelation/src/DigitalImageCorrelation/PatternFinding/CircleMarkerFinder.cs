/*
 * Owns a native pattern-finder pointer used for circle markers and releases it through the dispose
 * pattern. The private constructor accepts only a non-null pointer, and the private GetNative
 * returns it or throws ObjectDisposedException after release. Dispose() goes through Dispose(true)
 * and DisposeManaged and then suppresses finalization. The finalizer frees the native side through
 * Dispose(false) without setting IsDisposed.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Поисковик круглых маркеров. Перехватывает управление в случае обнаружения на сцене маркеров с кругом.
    /// Возвращает темплейт из маркеров с кругами.
    /// </summary>
    public partial class CircleMarkerFinder : IPatternFinder, IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Typed as the general native pattern finder. Because the constructor refuses null, null
        /// marks a released wrapper.
        /// </summary>
        unsafe private dic.PatternFinder* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private CircleMarkerFinder(dic.PatternFinder* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.PatternFinder* GetNative()
        {
            // The field is read once so the null check and the returned pointer agree.
            dic.PatternFinder* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("CircleMarkerFinder");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // Only a wrapper that still holds its pointer is released and marked disposed.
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
            // Prevents a second release from the finalizer after an explicit Dispose().
            GC.SuppressFinalize(this);
        }

        ~CircleMarkerFinder()
        {
            this.Dispose(false);
        }
    }
}
