using EvraRen.Presenter.Base;
using EvraRen.Utilities;
using System.Collections.Generic;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// View contract for the main application window.
/// </summary>
public interface IApplicationMainWindowView
    : ICommonApplicationMainView, ICloseableWindowView
{
    void SetDiskSpaceInfo(DiskSpaceInfo spaceInfo);

    void SetRecentProjects(ICollection<string> recentProjects);

    /// <summary>
    /// The notesRolledUp flag sets whether the notes group is shown collapsed.
    /// </summary>
    void SetProjectGroupsAvailable(bool available, bool notesRolledUp);

    void SetTestingMachineGroupAvailable(bool available);

    void SetCameraSyncPanelEnabled(bool enabled);

    void SetDigitalBoxPanelEnabled(bool enabled);

    void SetFilteringGroupsEnabled(bool enabled);

    void SetExtensometerCalibrationGroupEnabled(bool enabled);

    void SetThermalCalibrationGroupEnabled(bool enabled);

    void ShowExtensometerCalibrationPanel();

    void ShowThermalCalibrationPanel();

    /// <summary>
    /// Fills the minor group container with the last displayed minor groups.
    /// </summary>
    void RestoreCollapsedMinorGroups();

    /// <summary>
    /// Displays all available minor groups and removes them from the minor group container.
    /// </summary>
    void CollapseAllMinorGroups();

    /// <summary>
    /// Should allow projects to be processed in single-pane mode or 2-panel mode
    /// </summary>
    /// <param name="calibrationModeOn"></param>
    void SetUiToCalibrationMode(bool calibrationModeOn);


    /// <summary>
    /// should update all controls in main window according to app state
    /// </summary>
    void UpdateUiState();

    /// <summary>
    /// Switches the window between the test-running state and the idle state.
    /// </summary>
    void ShowTestRunning(bool testRunning);
}
