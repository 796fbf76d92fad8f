/*
 * The base contract for primitives exposing a single line, read-only.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ILine
    {
        DoubleLine Line { get; }
    }
}
