/*
 * Describes the UI while a live test is paused: the run-test button stays checked and enabled, and
 * recomputation, settings and the main menu are disabled. Snapping is enabled, and the ready
 * button can appear when the test waits for its ready trigger in initialize-only mode.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Services.UiStates {
  public class TestPausedState : UiStateForOpenedProject, IUiState {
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

    internal TestPausedState() { }

    public bool VetoWindowClose => true;
    public bool IsResultsDisplayVisible => true;
    public bool IsRunTestButtonEnabled => true;
    public bool IsRecomputationButtonEnabled => false;
    /// <summary>
    /// Of the states in this document, only the paused state enables the snap button.
    /// </summary>
    public bool IsSnapButtonEnabled => true;

    /// <summary>
    /// Both conditions must hold: the InitializeOnly flag in the hidden live test settings, and
    /// TestManager waiting for the ready trigger. The value is read on each access, so it follows
    /// both as they change.
    /// </summary>
    public bool IsTestReadyButtonVisible => SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.InitializeOnly && TestManager.WaitingForReadyTrigger;

    public bool IsSettingsEnabled => false;
    public bool AreMeasurementCheckboxesEnabled => false;
    public bool IsMainMenuEnabled => false;
    public bool IsSeekEnabled => false;
    public bool IsSavingIntervalEnabled => false;
    public bool IsBatchSizeEnabled => false;
    public bool IsTimerIntervalEnabled => false;

    /// <summary>
    /// Returns the test warning only while TestManager reports a live test running, otherwise null.
    /// </summary>
    public string IsRunTestExecutingEnabled {
      get { return TestManager.LiveTestRunning ? PresenterBaseStrings.testIsRunningWarning : null; }
    }
    /// <summary>
    /// These two return the recording warning unconditionally in this state.
    /// </summary>
    public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
    public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
    public string DoesPostProcessingNeedConfirmation => null;
  }
}
