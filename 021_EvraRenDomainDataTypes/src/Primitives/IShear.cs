using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Shear given by two blade lines and a validity flag.
    /// </summary>
    public interface IShear
    {
        DoubleLine FirstBlade { get; }
        DoubleLine SecondBlade { get; }
        bool IsValid { get; }
    }
}
