/*
 * A main scene view that adds camera and thermal calibration status flags.
 */
namespace EvraRen.Presenter.Windows.Views;

public interface IStitchedMonoSceneView : IMainSceneView
{
    void SetCamerasCalibrated(bool calibrated);

    void SetThermalCalibrationStatus(bool calibrated);
}
