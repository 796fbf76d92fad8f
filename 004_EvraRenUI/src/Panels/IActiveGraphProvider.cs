/*
 * Exposes the chart currently active in a panel together with its graph properties.
 */
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.UI.Charts;


namespace EvraRen.UI.Panels {
    interface IActiveGraphProvider {
        IDataPointSeriesChart ActiveGraph            { get; }
        GraphProperties       ActiveGraphProperties  { get; }
    }
}
