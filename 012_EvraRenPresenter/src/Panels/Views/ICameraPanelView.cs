using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;
using System.Drawing;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// Snapshot of camera settings passed to the view in one call, so all controls are refreshed
/// together.
/// </summary>
public struct CameraPropertiesDto
{
    public DecimalValueAndRange ShutterMs;
    public DecimalValueAndRange GainIso;
    public DecimalValueAndRange Fps;
    public DecimalValueAndRangeItems HighSnr;
    /// <summary>
    /// Holds an empty size when the cameras have no common area of interest.
    /// </summary>
    public Size CommonAoiOrEmpty;
    public Size MaxCommonSize;
    public bool IsHighSpeed;
}

/// <summary>
/// View contract for the live camera panel: run state, area-of-interest selection and exposure
/// controls.
/// </summary>
public interface ICameraPanelView : IPanelView
{
    void SetRunCameraButtonChecked(bool value);
    void SetAoiSelectionActiveButtonChecked(bool value);
    void SetAoiFrameSize(Size value);

    void SetCameraProperties(CameraPropertiesDto props);

    /// <summary>
    /// The enabled state depends on every argument together, so the caller must pass the current
    /// camera, recording and auto-exposure state each time.
    /// </summary>
    void EnableDisableCameraControls(CameraSupportedFeature currentFeatures, bool cameraRunning, bool isRecordingRunning, bool autoShutterEnabled, bool autoGainEnabled);

    /// <summary>
    /// Quick enable/disable of    the particular controls (according to the present hardware supported features), without updating the controls content (used when test is running)
    /// </summary>
    /// <param name="enabled"></param>
    void EnableTurningLaserOnOff(bool enabled);
}
