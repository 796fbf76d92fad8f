using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Window of a scene group that is docked into the group's main scene window when the scene opens.
/// </summary>
public interface IDockableSceneView : IDockableWindowView
{
}
