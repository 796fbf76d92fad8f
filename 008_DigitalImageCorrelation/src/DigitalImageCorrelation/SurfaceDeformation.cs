/*
 * Owns a native surface-deformation result and turns its strain tensors into managed objects. An
 * instance is built only from a non-null native pointer. Compute and ComputeInXYZ each fetch the
 * pointer through GetNative and return null when the native result is not valid; otherwise they
 * copy the native tensor's values into a new TensorSurface or TensorXYZ. Dispose() goes through
 * DisposeManaged, which deletes the native object, clears the pointer and sets both flags. The
 * finalizer deletes it through Dispose(false), which sets only IsFinilized.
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
    /// Деформационное состояние тепловой зоны зафиксированной в виде двумерной сетки.
    /// </summary>
    public class SurfaceDeformation : IDeformation, IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Native result owned by this wrapper. Once released it is null, and Compute and
        /// ComputeInXYZ throw ObjectDisposedException through GetNative.
        /// </summary>
        unsafe private dic.SurfaceDeformation* m_native;

        /// <summary>
        /// Нативный конструктор.
        /// </summary>
        /// <param name="instance">Указатель на нативную структуру.</param>
        unsafe internal SurfaceDeformation(dic.SurfaceDeformation* instance)
        {
            // Refusing null keeps every live wrapper backed by a native result.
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
            dic.SurfaceDeformation* native = this.m_native;
            if (native != null)
                Utils.delete_SurfaceDeformation_PTR( native);
            // Cleared whether or not a pointer was held, so GetNative throws afterwards and a
            // repeat call skips delete.
            this.m_native = null;
            // Set on both dispose paths, whereas IsDisposed is set only on the explicit one.
            this.IsFinilized = true;
        }

        /// <summary>
        /// The strain tensor of the type in the surface; null where the neighbourhood had too few points.
        /// </summary>
        unsafe public TensorSurface Compute(TensorType tensorType)
        {
            dic.SurfaceDeformation* native = GetNative();
            // Valid is checked first, so an unusable result yields null instead of tensor values.
            if (!native->Valid)
                return null;
            // The enum is passed as its integer value, so its numbering must match what the native
            // side expects.
            dic.StrainTensorSurface t = native->Compute((int)tensorType);
            // The values are copied field by field, so the returned object holds no native memory
            // and stays usable after Dispose.
            return new TensorSurface
            {
                E1 = t.E1, E2 = t.E2,
                DirectionE1 = new Vector3<double>(t.D1X, t.D1Y, t.D1Z),
                DirectionE2 = new Vector3<double>(t.D2X, t.D2Y, t.D2Z),
            };
        }

        /// <summary>
        /// The strain tensor of the type in scene XYZ, the thickness strain from constant volume; null where the
        /// neighbourhood had too few points.
        /// </summary>
        unsafe public TensorXYZ ComputeInXYZ(TensorType tensorType)
        {
            dic.SurfaceDeformation* native = GetNative();
            if (!native->Valid)
                return null;
            // Six tensor components, three principal values and three direction vectors are copied
            // from the native struct.
            dic.StrainTensor3D t = native->ComputeInXYZ((int)tensorType);
            return new TensorXYZ
            {
                Exx = t.Exx, Exy = t.Exy, Exz = t.Exz, Eyy = t.Eyy, Eyz = t.Eyz, Ezz = t.Ezz,
                E1 = t.E1, E2 = t.E2, E3 = t.E3,
                DirectionE1 = new Vector3<double>(t.D1X, t.D1Y, t.D1Z),
                DirectionE2 = new Vector3<double>(t.D2X, t.D2Y, t.D2Z),
                DirectionE3 = new Vector3<double>(t.D3X, t.D3Y, t.D3Z),
            };
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // true comes from Dispose() and also sets IsDisposed; false comes from the finalizer
            // and only frees the native side.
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

        ~SurfaceDeformation()
        {
            this.Dispose(false);
        }
    }
}
