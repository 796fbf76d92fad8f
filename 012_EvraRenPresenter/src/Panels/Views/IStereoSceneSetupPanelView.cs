/*
 * Stereo scene setup panel with a write-only calibration flag, state for three controls, and an
 * extensometer calibration status.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IStereoSceneSetupPanelView : IPanelView
{
    bool StereoCameraCalibrated { set; }

    void SetStateOfControls(bool customCoordSystemChecked, bool motionRemovalChecked, bool customPointsActive);

    void SetExtensometerCalibrationActive(bool calibrationProject, bool active);
}
