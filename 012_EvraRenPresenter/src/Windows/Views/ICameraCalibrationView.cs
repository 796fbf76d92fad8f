using EvraRen.Domain.Calibrations;
using EvraRen.Presenter.Base;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Each flag enables one action in the calibration dialog; the presenter sets all of them together
/// through SetUiState.
/// </summary>
public struct CameraCalibrationViewState
{
    /// <summary>
    /// Defines a state where Calibration of a camera, using a patterned grid can be started.
    /// </summary>
    public bool CanStartNewCalibration;

    /// <summary>
    /// Defines a state where camera image can be captured (all necessary hardware are connected and
    /// there are some disk space subjectively recomended for capturing the calibration frames).
    /// </summary>
    public bool CanCaptureCameraImage;

    /// <summary>
    /// Defines a state where can Load a images from a disk.
    /// </summary>
    public bool CanLoadDiskImages;

    /// <summary>
    /// Defines a state where calibration of a camera using grid patterns can be invoked on a set of image frames.
    /// </summary>
    public bool CanComputeCalibration;

    /// <summary>
    /// Defines a state where the calibration can be loaded from the disk.
    /// </summary>
    public bool CanLoadCalibrationFile;

    /// <summary>
    /// Defines a state where the finished calibration can be saved to a disk.
    /// </summary>
    public bool CanSaveCalibrationFile;

    /// <summary>
    /// Defines a state where user can switch camera calibration between different state.
    /// Typically it is active only when multiple calibrations are loaded in the dialog.
    /// </summary>
    public bool CanSwitchActiveCalibration;

    /// <summary>
    /// Defines a state where the calibration can be saved as the current project calibration and applied.
    /// </summary>
    public bool CanApplyCalibration;

    /// <summary>
    /// Defines a state where the dialog can be closed without any changes applied.
    /// </summary>
    public bool CanCancelCalibration;
}

/// <summary>
/// Dialog contract for camera calibration from grid pattern images.
/// </summary>
public interface ICameraCalibrationView : IModalDialog
{
    /// <summary>
    /// All of calibrations for all scenes from project configuration
    /// </summary>
    DisposableArrayAdapter<LogicalCameraCalibrationGroup> MultiCalibrationGroup
    {
        get;
        set;
    }

    /// <summary>
    /// The calibration count sets how many logical calibrations the dialog shows for the new scene
    /// type.
    /// </summary>
    void ReinitializeForNewSceneType(int calibrationCount);

    /// <summary>
    /// Sets a combination of UI controls that are allowed to be active/visible.
    /// </summary>
    /// <param name="state">The state of the dialog's UI.</param>
    void SetUiState(CameraCalibrationViewState state);

    /// <summary>
    /// Updates the currently displayed calibration and calibrated states for individual logical calibrations 
    /// </summary>
    /// <param name="currentIndex"></param>
    /// <param name="calibrated"></param>
    void UpdateCalibratedStates(int? currentIndex, bool[] calibrated);

    /// <summary>
    /// Call this before adding rows with AppendCalibrationInfo for a new run.
    /// </summary>
    void ClearAllCalibrationData();

    void AppendCalibrationInfo(CalibrationFrameDescriptionInfo info);

    /// <summary>
    /// Errors are in pixels, one per frame, with their average given on its own.
    /// </summary>
    void UpdateReprojectionErrors(double averageErrorPx, double[] errorsPx);

    void SetGridImageFound(bool good);

    void SetCameraCalibrationLabel(CameraCalibration calibration);
}
