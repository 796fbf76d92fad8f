/*
 * Holds the settings of a Gaussian smoothing filter and wraps a native smoothing-filter pointer.
 * GaussSmoothingFilterParameters is a plain managed object. Its constructor sets sigma to 0, the
 * minimum accumulated weight to 1.0 and extrapolation off, and its setters accept any value.
 * SmoothingFilter owns one native pointer: its private constructor refuses null, and its private
 * GetNative throws ObjectDisposedException once the pointer is null. Dispose() releases through
 * DisposeManaged and suppresses finalization, while the finalizer releases through Dispose(false).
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
    /// Параметры гауссова фильтра сглаживания.
    /// </summary>
    public class GaussSmoothingFilterParameters
    {
        /// <summary>
        /// 0 by default. Neither sign nor zero is checked here, so callers must set a usable value
        /// themselves.
        /// </summary>
        private double sigma;
        private double minAccumulatedWeight;
        private bool allowExtrapolation;

        /// <summary>
        /// Параметры гауссова фильтра сглаживания.
        /// </summary>
        public GaussSmoothingFilterParameters()
        {
            this.sigma = default(double);
            // The default is 1.0, not 0. A point therefore needs neighbour weights summing to at
            // least 1 unless a caller lowers this.
            this.minAccumulatedWeight = 1.0;
            // Extrapolation beyond the edges stays off unless a caller turns it on.
            this.allowExtrapolation = false;
        }

        /// <summary>
        /// Среднеквадратичное отклонение ядра фильтра в единицах, обратных к pixel-density..
        /// </summary>
        public double Sigma
        {
            get
            {
                return this.sigma;
            }
            set
            {
                this.sigma = value;
            }
        }

        /// <summary>
        /// Минимально-необходимая для вычислений сумма весов соседних точек.
        /// </summary>
        public double MinAccumulatedWeight
        {
            get
            {
                return this.minAccumulatedWeight;
            }
            set
            {
                this.minAccumulatedWeight = value;
            }
        }

        /// <summary>
        /// Разрешить пад краями экстраполяцию.
        /// </summary>
        public bool AllowExtrapolation
        {
        // U1 marks the flag as a one-byte boolean in interop signatures; managed callers see a
        // plain bool.
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this.allowExtrapolation; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this.allowExtrapolation = value; }
        }
    }

    /// <summary>
    /// Сглаживающий фильтр.
    /// </summary>
    public partial class SmoothingFilter : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native filter owned by this wrapper. Null means released.
        /// </summary>
        unsafe private dic.ISmoothingFilter* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private SmoothingFilter(dic.ISmoothingFilter* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.ISmoothingFilter* GetNative()
        {
            dic.ISmoothingFilter* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("SmoothingFilter");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // Only a live pointer is released, and IsDisposed is set after that release returns.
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
            // Stops the finalizer from releasing the filter again after an explicit Dispose().
            GC.SuppressFinalize(this);
        }

        ~SmoothingFilter()
        {
            this.Dispose(false);
        }
    }
}
