using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// The base contract for primitives located at one position.
    /// </summary>
    public interface IPoint
    {
        DoublePoint Position { get; }
    }
}
