using EvraRen.Domain.Computation;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Controls;
using EvraRen.UI.Base.Docking;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Stereo scene window that adds stereo calibration status.
/// </summary>
public interface IStereoSceneView : IMainSceneView
{
    void SetStereoCameraCalibrated(bool calibrated);
}
