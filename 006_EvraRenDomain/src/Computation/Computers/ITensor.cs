/*
 * Reads an optional value and a principal direction for a graph value type.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using DataTypes.Geometry;
    using DataTypes.GraphData;

    internal interface ITensor
    {
        double? GetValue(GraphDataValueType type);

        DoublePoint GetPrincipalDirection(GraphDataValueType type);
    }
}
