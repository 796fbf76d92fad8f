namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dockable window with the merged image of a stitched mono scene.
/// </summary>
public interface IMergedStitchingSceneView : IDockableSceneView
{
}
