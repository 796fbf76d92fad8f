using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Graph data information associated with the primitive.
    /// </summary>
    public interface IGraphDataSelectorTypes
    {
        /// <summary>
        /// Graph data selection of the primitive, as a GraphDataSelectorType value.
        /// </summary>
        GraphDataSelectorType GraphDataSelectorTypes { get; set; }
    }
}
