/*
 * Describes the UI while a live test is starting or running: the run-test button is enabled and
 * checked, and every other control except the results display is disabled. It matches the paused
 * state except that the snap button is disabled and the ready button is always hidden.
 */
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.UiStates {
  public class TestStartingOrRunningState : UiStateForOpenedProject, IUiState {
    /// <summary>
    /// Same colors and checked flags as the paused state: the run button is coral and checked, and
    /// the recompute button is yellow-green and unchecked.
    /// </summary>
    public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties {
      BackColor = System.Drawing.Color.LightCoral,
      ButtonIsChecked = true
    };
    public CheckboxButtonStateProperties RecomputeButtonStateProperties { get; } = new CheckboxButtonStateProperties {
      BackColor = System.Drawing.Color.YellowGreen,
      ButtonIsChecked = false
    };
    public MainMenuState MainMenuState { get; } = new MainMenuState {
      CreateNewProjectEnabled = false,
      LoadProjectEnabled = false,
      SaveProjectEnabled = false,
      CloseProjectEnabled = false,
      ImportEnabled = false,
      ExportEnabled = false,
      PresentationSettingsEnabled = false,
      CommputationSettingsEnabled = false,
      ToolsEnabled = false
    };

    internal TestStartingOrRunningState() { }

    public bool VetoWindowClose => true;
    public bool IsResultsDisplayVisible => true;
    public bool IsRunTestButtonEnabled => true;
    public bool IsRecomputationButtonEnabled => false;
    public bool IsSnapButtonEnabled => false;
    /// <summary>
    /// Never shown here, unlike in the paused state, where hidden settings and the ready trigger
    /// decide.
    /// </summary>
    public bool IsTestReadyButtonVisible => false;
    public bool IsSettingsEnabled => false;
    public bool AreMeasurementCheckboxesEnabled => false;
    public bool IsMainMenuEnabled => false;
    public bool IsSeekEnabled => false;
    public bool IsSavingIntervalEnabled => false;
    public bool IsBatchSizeEnabled => false;
    public bool IsTimerIntervalEnabled => false;

    /// <summary>
    /// Returns the test warning while TestManager reports a running live test and null otherwise;
    /// the two properties below return the recording warning unconditionally.
    /// </summary>
    public string IsRunTestExecutingEnabled {
      get { return TestManager.LiveTestRunning ? PresenterBaseStrings.testIsRunningWarning : null; }
    }
    public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
    public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
    public string DoesPostProcessingNeedConfirmation => null;
  }
}
