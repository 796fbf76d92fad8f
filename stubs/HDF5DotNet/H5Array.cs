// Stand-in for HDF5DotNet (the HDF5 .NET wrapper, not served): the buffer types handed to H5D.write.
using System;
using System.Runtime.InteropServices;

namespace HDF5DotNet
{
    /// <summary>A .NET array (of any rank) of blittable elements, written as it lies in memory.</summary>
    public class H5Array<T> where T : struct
    {
        public H5Array(Array array)
        {
            Array = array ?? throw new ArgumentNullException(nameof(array));
        }

        internal Array Array { get; }
    }

    /// <summary>One element of a variable-length type: len values at p (the C library's hvl_t).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct hvl_t
    {
        public ulong len;
        public void* p;
    }

    /// <summary>The C heap, on which the blocks of variable-length elements are allocated.</summary>
    public static class H5CrtHeap
    {
        public static IntPtr Allocate(IntPtr size)
        {
            return Marshal.AllocHGlobal(size);
        }
    }
}
