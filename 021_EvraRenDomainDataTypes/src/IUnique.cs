using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
    /// <summary>
    /// A project item with an id unique among the items of its kind (ids come from the project's
    /// UniqueIdService provider).
    /// </summary>
    public interface IUnique
    {
        int Id { get; }

        ProjectUniqueIdType UniqueIdType { get; }
    }
}
