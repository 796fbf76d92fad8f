using EvraRen.Domain.Computation.Computers;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Window contract shared by every scene type, which dock their panels in it.
/// </summary>
public interface IMainSceneView : IWindowView, IDockContainer
{
    void Show();

    void SetCameraPanelAvailable(bool value);

    void SetSeekPanelAvailable(bool value);

    void SetReferenceDataEntryEnabled(bool value);

    /// <summary>
    /// Set the Main Scene MDI resizable when the DockWindow is visible or not
    /// </summary>
    /// <param name="value"></param>
    void SetResizeEnabledIncludingDockWindow(bool value);

    /// <summary>
    /// The axis tells which measurement axis the calibration state refers to.
    /// </summary>
    void UpdateExtensometerCalibrationStatus(bool calibrationValid, MeasurementCalibrationAxis calibrationAxis);

    void SetInfraCameraPanelEnabled(bool enabled);
}
