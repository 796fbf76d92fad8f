// Stand-in for HDF5DotNet (the HDF5 .NET wrapper, not served): the typed identifiers of open HDF5 objects.
namespace HDF5DotNet
{
    public abstract class H5Id
    {
        protected H5Id(long id)
        {
            Id = id;
        }

        public long Id { get; }
    }

    /// <summary>A place that holds links: a file (its root group) or a group.</summary>
    public abstract class H5LocId : H5Id
    {
        protected H5LocId(long id) : base(id) { }
    }

    public class H5FileId : H5LocId
    {
        internal H5FileId(long id) : base(id) { }
    }

    public class H5GroupId : H5LocId
    {
        internal H5GroupId(long id) : base(id) { }
    }

    public class H5DataSetId : H5Id
    {
        internal H5DataSetId(long id) : base(id) { }
    }

    public class H5DataSpaceId : H5Id
    {
        internal H5DataSpaceId(long id) : base(id) { }
    }

    public class H5DataTypeId : H5Id
    {
        internal H5DataTypeId(long id) : base(id) { }
    }
}
