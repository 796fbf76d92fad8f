/*
 * Lets a presenter fill an area cross-section graph: set selection items, clear it, add named
 * series, then finalize it with graph parameters.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IAreaCrossSectionGraphView : IPanelView
{
    void SetSelectionItems(IList<string> items, bool selectLastInsteadOfFirst);

    /// <summary>
    /// X and Y values are nullable, so any single entry may be null.
    /// </summary>
    void AddSeries(string seriesName, IReadOnlyList<double?> xValues, IReadOnlyList<double?> yValues);

    void ClearGraph();

    void FinalizeGraph(GraphParameters graphParameters);

    void SetAxisYScale(double min, double max);
}
