/*
 * Builds a native point searcher over a list of 2D points and keeps it alive inside a private
 * wrapper. The PointSearcher constructor asks a native helper to create the searcher from the
 * points and receives a shared pointer. PointSearcherWrapper checks that the shared pointer is not
 * null and extracts the raw searcher pointer from it. It later disposes and deletes that searcher
 * on Dispose() or in its finalizer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Поисковик ближайшего соседа.
    /// </summary>
    public partial class PointSearcher
    {
        /// <summary>
        /// The only state of PointSearcher. Its lifetime ends with the wrapper's Dispose or
        /// finalizer.
        /// </summary>
        private PointSearcherWrapper m_wrapper;

        /// <summary>
        /// Поисковик ближайшего соседа.
        /// </summary>
        unsafe public PointSearcher(IList<Point2<float>> points)
        {
            // points goes straight to the native helper; the wrapper throws ArgumentNullException
            // if the resulting shared pointer is null.
            m_wrapper = new PointSearcherWrapper(Utils.create_PointSearcherWrapper(points));
        }
    }

    internal class PointSearcherWrapper : IDisposable
    {
        unsafe private dic.PointSearcher* m_native;

        unsafe public PointSearcherWrapper(std.PointSearcherSharedPtr* nativePtr)
        {
            // The exception has no parameter name because the null here is the native result, not
            // a caller argument.
            if (Utils.is_null_shared_ptr(nativePtr))
                throw new ArgumentNullException();
            m_native = Utils.get_DigitalImageCorrelation_PointSearcher_DigitalImageCorrelation_PointSearcher_Ptr_std_shared_ptr_DigitalImageCorrelation_PointSearcher_t(nativePtr);
            return;
        }

        unsafe public dic.PointSearcher* GetNative()
        {
            dic.PointSearcher* result = m_native;
            if (result == null)
            {
                throw new ObjectDisposedException("Wrapped native instance was already deleted.");
            }
            return result;
        }

        unsafe private void DisposeManaged()
        {
            dic.PointSearcher* native = m_native;
            if (native != null)
            {
                // This wrapper has no IsDisposed flag; the nulled m_native is the only record of
                // release.
                DisposeUnmanaged();
            }
            return;
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.PointSearcher* native = m_native;
            if (native != null)
            {
                dic.PointSearcher* liveNative = native;
                // dispose runs before delete, and both receive the same pointer, copied before
                // m_native is cleared.
                Utils.dispose_DigitalImageCorrelation_PointSearcher_PTR(liveNative);
                Utils.delete_DigitalImageCorrelation_PointSearcher_PTR(liveNative);
            }
            // Cleared after release so GetNative throws and a repeated Dispose skips the native
            // calls.
            m_native = null;
            return;
        }

        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                DisposeUnmanaged();
            }
            return;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            return;
        }

        ~PointSearcherWrapper()
        {
            this.Dispose(false);
        }
    }
}
