namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// Area cross-section graph of the main window, filled from the scene's computed data.
/// </summary>
public interface IMainCrossSectionGraphView : IAreaCrossSectionGraphView
{
}
