/*
 * Holds one settable switch that hides a primitive's vectors.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IVectorInfo
    {
        bool HideVectors { get; set; }
    }
}
