namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dockable window showing one camera of a scene; its title names the camera.
/// </summary>
public interface ICameraView : IDockableSceneView
{
}
