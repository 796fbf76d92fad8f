/*
 * A fixable line whose length and rotation can be locked together.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ILockableLine : IFixableLine
    {
        bool IsLengthAndRotationLocked { get; set; }
    }
}
