using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for the graph group; the presenter feeds points and preset lists to it.
/// </summary>
public interface IGraphsPanelView : IPanelView
{
    bool InteractivityEnabled { get; set; }

    void SetGraphParameters(GraphParameters parameters);

    void UnhighlightAllGraphPoints();

    void HighlightGraphPoints(string graphName, IReadOnlyList<GraphDataUnitBase> xVals, IReadOnlyList<GraphDataUnitBase> yVals);

    /// <summary>
    /// History points are kept in the chart apart from the current points added by AddPoints.
    /// </summary>
    void AddPointsToChartHistory(string graphName, IReadOnlyList<GraphDataUnitBase> xValues, IReadOnlyList<GraphDataUnitBase> yValues);

    /// <summary>
    /// X and Y lists are paired by index for the named graph.
    /// </summary>
    void AddPoints(string graphName, IReadOnlyList<GraphDataUnitBase> xVals, IReadOnlyList<GraphDataUnitBase> yVals);

    void FinalizeGraphs(IReadOnlyList<GraphPreset> presets);

    /// <summary>
    /// Call this before adding points for a new run; call FinalizeGraphs after the last points.
    /// </summary>
    void PrepareGraphsForNewData(IReadOnlyList<GraphPreset> presets);

    /// <summary>
    /// Redraws after a batch of AddPoints calls, so points need not be drawn one at a time.
    /// </summary>
    void RenderGraphs();

    void CreatesGraphsForPresets(IReadOnlyList<GraphPreset> presets);

    /// <summary>
    /// Tries to show the graphs with the data fields of the selected preset if any graphs exists,
    /// otherwise shows the ini preset graphs.
    /// If they exist, they are shown and created (if new ones are needed).
    /// Updates visibility of controls.
    /// </summary>
    /// <param name="presets">Graph presets that should be shown.</param>
    void ShowGraphs(IReadOnlyList<GraphPreset> presets);

    void HideAllGraphs();

    void SetAreaCrossSectionGraphVisibility(bool visible);

    /// <summary>
    /// Keys are series names; invalidateCharts decides whether the charts are redrawn right away.
    /// </summary>
    void UpdateSeriesVisibility(Dictionary<string, bool> visibilityFlags, bool invalidateCharts);
}
