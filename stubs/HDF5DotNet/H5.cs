// Stand-in for HDF5DotNet (the HDF5 .NET wrapper, not served): the files, data types, data spaces, data sets,
// groups and links that the parts call, each handing on to the HDF5 C library.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace HDF5DotNet
{
    public static class H5F
    {
        public enum CreateMode : uint
        {
            H5F_ACC_TRUNC = 0x0002
        }

        public static H5FileId create(string filename, CreateMode mode)
        {
            Native.H5open();
            return new H5FileId(Native.Check(Native.H5Fcreate(filename, (uint)mode, Native.H5P_DEFAULT, Native.H5P_DEFAULT), nameof(Native.H5Fcreate)));
        }

        public static void close(H5FileId fileId) => Native.Check(Native.H5Fclose(fileId.Id), nameof(Native.H5Fclose));
    }

    public static class H5T
    {
        /// <summary>The predefined types, by the name of the library's global that holds each id.</summary>
        public enum H5Type
        {
            NATIVE_INT32,
            NATIVE_DOUBLE
        }

        public enum CreateClass
        {
            STRING = 3
        }

        public enum CharSet
        {
            H5T_CSET_ASCII = 0,
            H5T_CSET_UTF8 = 1
        }

        public static H5DataTypeId copy(H5Type type) =>
            new H5DataTypeId(Native.Check(Native.H5Tcopy(Native.GlobalId($"H5T_{type}_g")), nameof(Native.H5Tcopy)));

        public static H5DataTypeId vlenCreate(H5Type baseType) =>
            new H5DataTypeId(Native.Check(Native.H5Tvlen_create(Native.GlobalId($"H5T_{baseType}_g")), nameof(Native.H5Tvlen_create)));

        public static H5DataTypeId create(CreateClass typeClass, int size)
        {
            Native.H5open();
            return new H5DataTypeId(Native.Check(Native.H5Tcreate((int)typeClass, new UIntPtr((uint)size)), nameof(Native.H5Tcreate)));
        }

        public static CharSet get_cset(H5DataTypeId typeId) => (CharSet)Native.Check(Native.H5Tget_cset(typeId.Id), nameof(Native.H5Tget_cset));

        public static void close(H5DataTypeId typeId) => Native.Check(Native.H5Tclose(typeId.Id), nameof(Native.H5Tclose));
    }

    public static class H5S
    {
        public static H5DataSpaceId create_simple(int rank, long[] dims)
        {
            Native.H5open();
            var size = dims.Take(rank).Select(item => (ulong)item).ToArray();
            return new H5DataSpaceId(Native.Check(Native.H5Screate_simple(rank, size, null), nameof(Native.H5Screate_simple)));
        }

        public static void close(H5DataSpaceId spaceId) => Native.Check(Native.H5Sclose(spaceId.Id), nameof(Native.H5Sclose));
    }

    public static class H5D
    {
        public static H5DataSetId create(H5LocId locId, string name, H5DataTypeId typeId, H5DataSpaceId spaceId) =>
            new H5DataSetId(Native.Check(Native.H5Dcreate2(locId.Id, name, typeId.Id, spaceId.Id,
                Native.H5P_DEFAULT, Native.H5P_DEFAULT, Native.H5P_DEFAULT), nameof(Native.H5Dcreate2)));

        /// <summary>Writes the whole data set from the array, whose elements are of the memory type given.</summary>
        public static void write<T>(H5DataSetId dataSetId, H5DataTypeId memTypeId, H5Array<T> data) where T : struct
        {
            Array array = data.Array;
            // A variable-length element is (size_t, pointer); where size_t is 32 bits the 64-bit len is narrowed.
            if (typeof(T) == typeof(hvl_t) && IntPtr.Size == 4)
            {
                array = ToNativeVlen(array);
            }

            var handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            try
            {
                Native.Check(Native.H5Dwrite(dataSetId.Id, memTypeId.Id, Native.H5S_ALL, Native.H5S_ALL, Native.H5P_DEFAULT,
                    handle.AddrOfPinnedObject()), nameof(Native.H5Dwrite));
            }
            finally
            {
                handle.Free();
            }
        }

        public static void close(H5DataSetId dataSetId) => Native.Check(Native.H5Dclose(dataSetId.Id), nameof(Native.H5Dclose));

        private static unsafe int[] ToNativeVlen(Array array)
        {
            var result = new int[array.Length * 2];
            int i = 0;
            foreach (hvl_t item in array)
            {
                result[i++] = (int)item.len;
                result[i++] = (int)item.p;
            }

            return result;
        }
    }

    public static class H5G
    {
        public static H5GroupId create(H5LocId locId, string name) =>
            new H5GroupId(Native.Check(Native.H5Gcreate2(locId.Id, name, Native.H5P_DEFAULT, Native.H5P_DEFAULT, Native.H5P_DEFAULT), nameof(Native.H5Gcreate2)));

        public static void close(H5GroupId groupId) => Native.Check(Native.H5Gclose(groupId.Id), nameof(Native.H5Gclose));
    }

    public static class H5L
    {
        public static bool Exists(H5LocId locId, string name) =>
            Native.Check(Native.H5Lexists(locId.Id, name, Native.H5P_DEFAULT), nameof(Native.H5Lexists)) > 0;
    }
}
