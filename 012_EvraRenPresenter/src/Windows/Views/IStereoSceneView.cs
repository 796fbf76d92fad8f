/*
 * A main scene view that also reports whether the stereo camera is calibrated.
 */
using EvraRen.Domain.Computation;

namespace EvraRen.Presenter.Windows.Views;

public interface IStereoSceneView : IMainSceneView
{
    void SetStereoCameraCalibrated(bool calibrated);
}
