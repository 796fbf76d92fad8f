/*
 * Holds one named graph series as separate X and Y value lists. Both lists start empty and callers
 * fill them through the get-only properties.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Presenter.DataTypes
{
    public class GraphSeriesData
    {
        public GraphSeriesData(string graphName)
        {
            GraphName = graphName;
            XValues = new List<GraphDataUnitBase>();
            YValues = new List<GraphDataUnitBase>();
        }

        public List<GraphDataUnitBase> XValues { get; }
        public List<GraphDataUnitBase> YValues { get; }
        public string GraphName { get; }
    }
}
