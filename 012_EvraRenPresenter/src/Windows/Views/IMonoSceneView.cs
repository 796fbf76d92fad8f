/*
 * The mono scene window adds camera calibration, coordinate system and thermal calibration status
 * to the main scene view.
 */
using EvraRen.Domain.Computation;

namespace EvraRen.Presenter.Windows.Views;

public interface IMonoSceneView : IMainSceneView
{
    void SetCameraCalibrationStatus(bool calibrated, bool active);

    void SetCoordinateSystemStatus(CoordinateSystem2DStatus status);

    void SetThermalCalibrationStatus(bool calibrated);
}
