/*
 * Keeps width-detection options in a natively allocated block whose first byte is the anchor flag.
 * The public constructor allocates a block through new_byte_PTR_uint(1) and writes 1 into its
 * first byte, so a new options object starts with the flag on. The internal constructor wraps an
 * existing native block instead. The property, Equals and GetHashCode read and write that byte
 * directly, and Clone copies the flag into a fresh allocation. Disposal frees the block with the
 * byte deleter, from Dispose() or from the finalizer.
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
    /// Опции для поиска ширины трещин.
    /// </summary>
    public partial class WidthDetectorOptions : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        /// <summary>
        /// Points at the options block. Its first byte holds
        /// UseAnchorPointToGetPerpendicularLocation.
        /// </summary>
        unsafe private dic.WidthDetectorOptions* m_native;

        unsafe public WidthDetectorOptions()
        {
            // The wrapper only ever touches the first byte of this block.
            dic.WidthDetectorOptions* native = (dic.WidthDetectorOptions*)Utils.new_byte_PTR_uint(1);
            bool flag = false;
            dic.WidthDetectorOptions* result;
            try
            {
                // If allocation yields null, the wrapper is built with a null pointer, so
                // GetNative later throws ObjectDisposedException as if disposed.
                if (native != null)
                {
                    *(sbyte*)native = 1;
                    result = native;
                    flag = true;
                }
                else
                {
                    result = null;
                    flag = true;
                }
            }
            finally
            {
                // flag is set on both branches before the try ends, so the block is deleted here
                // only if an exception interrupts them.
                if (!flag)
                {
                    Utils.delete_byte_PTR((void*)native);
                }
            }
            m_native = result;
        }

        unsafe internal WidthDetectorOptions(dic.WidthDetectorOptions* instance)
        {
            // Refusing null keeps wrapped blocks usable from the start.
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        unsafe internal dic.WidthDetectorOptions* GetNative()
        {
            dic.WidthDetectorOptions* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("WidthDetectorOptions");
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
            dic.WidthDetectorOptions* native = this.m_native;
            if (native != null)
            {
                // The block is freed with the same byte deleter that pairs with the public
                // constructor's byte allocation.
                Utils.delete_byte_PTR( native);
            }
            this.m_native = null;
            // IsFinilized is set on both dispose paths; IsDisposed only on the explicit one.
            this.IsFinilized = true;
        }

        unsafe public WidthDetectorOptions Clone()
        {
            // The new object starts with the flag at 1 and then takes this object's value. The
            // clone owns its own block and must be disposed separately.
            WidthDetectorOptions clone = new WidthDetectorOptions();
            clone.UseAnchorPointToGetPerpendicularLocation = this.UseAnchorPointToGetPerpendicularLocation;
            return clone;
        }

        /// <summary>
        /// Использовать "якорь" для получения положения перпендикуляра. Якорь - середина отрезка из двух первых точек ломаной.
        /// </summary>
        unsafe public bool UseAnchorPointToGetPerpendicularLocation
        {
        // Any non-zero byte reads as true. The setter stores the bool as a single byte, 1 for true
        // and 0 for false.
        [return: MarshalAs(UnmanagedType.U1)]
        get { return *(byte*)(this.m_native) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { *(bool*)(this.m_native) = value; }
        }

        public override string ToString()
        {
            String ret = String.Empty ;

            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public override bool Equals(Object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance.
            if (obj == null || GetType() != obj.GetType())
                return false;
            WidthDetectorOptions o = (WidthDetectorOptions)obj;

            // Compares the raw first bytes, so two options are equal exactly when their flag bytes
            // hold the same value.
            bool ret = *(byte*)(this.m_native) == *(byte*)(o.m_native);

            return ret;
        }

        unsafe public override int GetHashCode()
        {
            int ret;
            bool value = *(byte*)(this.m_native) != 0;
            // bool.GetHashCode gives 1 for true and 0 for false, so the result is 3*1+7 = 10 when
            // the flag is on and 7 when it is off. This agrees with Equals for the values the
            // setter writes.
            ret = value.GetHashCode() * 3 + 7;
            return ret;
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
            // Explicit disposal frees the block and marks the object disposed; the finalizer frees
            // it without setting IsDisposed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~WidthDetectorOptions()
        {
            this.Dispose(false);
        }
    }
}
