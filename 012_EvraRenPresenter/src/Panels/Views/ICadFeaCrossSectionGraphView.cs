namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// Area cross-section graph of the CAD/FEA validation tool, filled with the compared values.
/// </summary>
public interface ICadFeaCrossSectionGraphView : IAreaCrossSectionGraphView
{
}
