namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dockable window with the 3D graph of a stereo scene.
/// </summary>
public interface IStereo3DGraphView : IDockableSceneView
{
}
