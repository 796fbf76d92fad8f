/*
 * A primitive holding one sphere, which callers may replace.
 */
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ISphere
    {
        DoubleSphere Sphere { get; set; }
    }
}
