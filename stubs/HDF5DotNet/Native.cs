// Stand-in for HDF5DotNet (the HDF5 .NET wrapper, not served): the HDF5 C library functions (1.10, hid_t of
// 64 bits) that the wrapper's called members hand on to, from Debian's libhdf5_serial.so.103.
using System;
using System.Runtime.InteropServices;

namespace HDF5DotNet
{
    internal static class Native
    {
        private const string Lib = "libhdf5_serial.so.103";

        internal const long H5P_DEFAULT = 0;
        internal const long H5S_ALL = 0;

        [DllImport(Lib)] internal static extern int H5open();
        [DllImport(Lib)] internal static extern long H5Fcreate(string name, uint flags, long fcpl, long fapl);
        [DllImport(Lib)] internal static extern int H5Fclose(long file);
        [DllImport(Lib)] internal static extern long H5Tcopy(long type);
        [DllImport(Lib)] internal static extern long H5Tvlen_create(long baseType);
        [DllImport(Lib)] internal static extern long H5Tcreate(int typeClass, UIntPtr size);
        [DllImport(Lib)] internal static extern int H5Tget_cset(long type);
        [DllImport(Lib)] internal static extern int H5Tclose(long type);
        [DllImport(Lib)] internal static extern long H5Screate_simple(int rank, ulong[] dims, ulong[] maxDims);
        [DllImport(Lib)] internal static extern int H5Sclose(long space);
        [DllImport(Lib)] internal static extern long H5Dcreate2(long loc, string name, long type, long space, long lcpl, long dcpl, long dapl);
        [DllImport(Lib)] internal static extern int H5Dwrite(long dataSet, long memType, long memSpace, long fileSpace, long xfer, IntPtr buffer);
        [DllImport(Lib)] internal static extern int H5Dclose(long dataSet);
        [DllImport(Lib)] internal static extern int H5Lexists(long loc, string name, long lapl);
        [DllImport(Lib)] internal static extern long H5Gcreate2(long loc, string name, long lcpl, long gcpl, long gapl);
        [DllImport(Lib)] internal static extern int H5Gclose(long group);

        [DllImport("libdl.so.2")] private static extern IntPtr dlopen(string file, int mode);
        [DllImport("libdl.so.2")] private static extern IntPtr dlsym(IntPtr handle, string name);

        /// <summary>The value of one of the library's predefined type ids (a global such as H5T_NATIVE_DOUBLE_g).</summary>
        internal static long GlobalId(string name)
        {
            Check(H5open(), nameof(H5open));
            IntPtr address = dlsym(dlopen(Lib, 2 /* RTLD_NOW */), name);
            if (address == IntPtr.Zero) throw new InvalidOperationException($"{Lib} has no {name}.");
            return Marshal.ReadInt64(address);
        }

        /// <summary>A negative return value is the library's failure.</summary>
        internal static long Check(long result, string function)
        {
            if (result < 0) throw new InvalidOperationException($"{function} failed ({result}).");
            return result;
        }
    }
}
