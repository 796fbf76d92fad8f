/*
 * A main scene view that reports whether the stereo cameras are calibrated.
 */
namespace EvraRen.Presenter.Windows.Views;

public interface IStitchedStereoSceneView : IMainSceneView
{
    void SetStereoCamerasCalibrated(bool calibrated);
}
