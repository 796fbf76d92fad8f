/*
 * Wraps three native crack objects, a detector, an estimator and an analyzer, each in a managed
 * class that owns one native pointer and frees it through the dispose pattern. In each wrapper a
 * constructor that refuses null sets m_native once, and GetNative hands the pointer out or throws
 * ObjectDisposedException once it is null. Dispose() runs Dispose(true) and then suppresses
 * finalization, while the finalizer runs Dispose(false). Dispose(true) goes through
 * DisposeManaged, which releases only a live pointer and then sets IsDisposed; Dispose(false)
 * calls DisposeUnmanaged directly. DeepLearningCrackDetector.Create checks its arguments and wraps
 * the pointer returned by the native deep-learning factory.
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
    /// Детектор трещин.
    /// </summary>
    public partial class BaseCrackDetector : IDisposable
    {
        /// <summary>
        /// Set to true by DisposeManaged once it has released a live pointer.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Backing field of IsFinilized, which any caller can read or write through that property.
        /// </summary>
        private bool _isFinilized;
        /// <summary>
        /// Native detector this wrapper owns. The constructor never stores null, so null here means
        /// it has been released, and GetNative reports that as ObjectDisposedException.
        /// </summary>
        unsafe private dic.ICrackDetector* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe internal BaseCrackDetector(dic.ICrackDetector* instance)
        {
            // Refusing null up front means a freshly built wrapper always holds a pointer.
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        /// <summary>
        /// Copies the field to a local so the null check and the returned value refer to the same
        /// pointer. It is internal so other wrappers in this assembly can pass the detector to
        /// native calls.
        /// </summary>
        unsafe internal dic.ICrackDetector* GetNative()
        {
            dic.ICrackDetector* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("BaseCrackDetector");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // A wrapper whose pointer is already gone is left untouched. IsDisposed is set only
            // after DisposeUnmanaged returns, so an exception there leaves it false.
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
        // U1 marks the boolean as one byte in interop signatures; managed callers see an ordinary
        // bool.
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

        /// <summary>
        /// Lets handlers in this method receive corrupted-state exceptions, such as access
        /// violations raised in native code, which the .NET Framework otherwise keeps from managed
        /// handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true only when called from Dispose(). The finalizer passes false and
            // skips DisposeManaged, so IsDisposed stays unset on that path.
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
            // Suppressing finalization after the explicit release keeps the finalizer from running
            // Dispose(false) on the same object again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs on the finalizer thread when Dispose() was never called, and frees the native side
        /// without setting IsDisposed.
        /// </summary>
        ~BaseCrackDetector()
        {
            this.Dispose(false);
        }
    }

    /// <summary>
    /// Детектор трещин методом глубокого обучения.
    /// </summary>
    public class DeepLearningCrackDetector : BaseCrackDetector
    {
        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="native">Указатель на нативную структуру.</param>
        unsafe private DeepLearningCrackDetector(dic.ICrackDetector* native)
        : base(native)
        {
        }

        /// <summary>
        /// Detector of the crack growing from the uncracked point in the initial image along the grow direction,
        /// with the reference points beside it. Without its trained model it reports no crack.
        /// </summary>
        unsafe public static DeepLearningCrackDetector Create(DicImage initialImage, Point2<float> noCrackPoint, Point2<float>[] referencePoints, Point2<float> growDirection, CrackDetectorOptions options)
        {
            // Only the image, the reference-point array and the options are checked. Each null
            // throws before any native object is created.
            if (initialImage == null)
                throw new ArgumentNullException("initialImage");
            if (referencePoints == null)
                throw new ArgumentNullException("referencePoints");
            if (options == null)
                throw new ArgumentNullException("options");
            // The factory result goes through the constructor, so a null pointer from the native
            // side becomes ArgumentNullException rather than a wrapper that fails later.
            return new DeepLearningCrackDetector(dic.ICrackDetector.CreateDeepLearning(options.StrictGrowDirection));
        }
    }

    /// <summary>
    /// Опции детектора трещин.
    /// </summary>
    public class CrackDetectorOptions
    {
        /// <summary>
        /// The crack grows only along the given direction.
        /// </summary>
        public bool StrictGrowDirection { get; set; }
    }

    /// <summary>
    /// Оценщик трещин.
    /// </summary>
    public partial class CrackEstimator : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native estimator owned by this wrapper. Null means it has been released, as for the
        /// detector.
        /// </summary>
        unsafe private dic.ICrackEstimator* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private CrackEstimator(dic.ICrackEstimator* instance)
        {
            // The constructor is private and refuses null, so GetNative's ObjectDisposedException
            // can only mean the pointer was released.
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        /// <summary>
        /// This GetNative is private, unlike the detector's internal one, so the estimator pointer
        /// is used only inside this class.
        /// </summary>
        unsafe private dic.ICrackEstimator* GetNative()
        {
            dic.ICrackEstimator* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("CrackEstimator");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // Same guard as the detector: only a live pointer is released, and IsDisposed is set
            // after the release.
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
            // true comes from Dispose() and goes through DisposeManaged; false comes from the
            // finalizer and goes straight to DisposeUnmanaged.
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
            GC.SuppressFinalize(this);
        }

        ~CrackEstimator()
        {
            this.Dispose(false);
        }
    }

    /// <summary>
    /// Анализатор трещин.
    /// </summary>
    public partial class CrackAnalyzer : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native analyzer owned by this wrapper, with the same null-means-released rule.
        /// </summary>
        unsafe private dic.ICrackAnalyzer* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe private CrackAnalyzer(dic.ICrackAnalyzer* instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe private dic.ICrackAnalyzer* GetNative()
        {
            // The field is read once so the check and the result agree. The method is private, so
            // the pointer stays inside this class.
            dic.ICrackAnalyzer* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("CrackAnalyzer");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            // Only a live pointer is released and marked disposed.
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
            // Keeps the finalizer from releasing the analyzer a second time after an explicit
            // Dispose().
            GC.SuppressFinalize(this);
        }

        ~CrackAnalyzer()
        {
            this.Dispose(false);
        }
    }
}
