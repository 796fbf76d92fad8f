/*
 * Drives the measurement panel: reference frame lock, live test parameters, post-processing
 * visibility, calibration mode with a snapModeOnly flag, and a general UI state refresh.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IMeasurementView : IPanelView
{
    void SetReferenceFrameLocked(bool value);

    void SetLiveTestParameters(LiveTestParameters pars);

    void SetPostProcessingVisible(bool postProcessingVisible);

    void SetUiToCalibrationMode(bool calibrationModeOn, bool snapModeOnly);

    void UpdateUiState();
}
