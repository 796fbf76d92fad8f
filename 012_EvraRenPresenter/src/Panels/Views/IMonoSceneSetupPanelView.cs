/*
 * Setup panel for a mono scene: camera and extensometer calibration status, coordinate system,
 * plane offset and distance entry.
 */
using EvraRen.Domain.Computation;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IMonoSceneSetupPanelView : IPanelView
{
    /// <summary>
    /// This property is write-only, so the presenter can tell the view whether the map is shown but
    /// cannot read it back.
    /// </summary>
    bool DistortionsMapShown { set; }

    void SetCameraCalibrationStatus(bool cameraCalibrated,
                                    bool active);

    void SetExtensometerCalibrationStatus(bool extensometerCalibrationActive);

    void SetCoordinateSystem(CoordinateSystem2D system);

    void SetDistanceEnabled(bool isEnabled);

    void SetPlaneOfsset(double planeOffset);
}
