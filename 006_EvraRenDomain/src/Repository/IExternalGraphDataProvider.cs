namespace EvraRen.Domain.Repository
{
    using System.Collections.Generic;
    using DataTypes.GraphData;

    internal interface IExternalGraphDataProvider
    {
        ExternalDataBackstopType AssociatedBackstopType { get; }

        IReadOnlyList<GraphDataUnitBase> GetGraphData(int frameIndex, bool isReference);

        void UpdateSourceGraphDataIndices();
    }

    /// <summary>
    /// Defines what does the external graph data provider back up - expressions or filters
    /// </summary>
    public enum ExternalDataBackstopType
    {
        /// <summary>
        /// Bound variables are computed via expression resolver
        /// </summary>
        Expressions,

        /// <summary>
        /// Bound variables are computed via value filters
        /// </summary>
        ValueFilters,

        /// <summary>
        /// None carries no backing type for bound variables.
        /// </summary>
        None
    }
}
