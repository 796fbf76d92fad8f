/*
 * Describes the UI while a recomputation is starting or running. The run-test button is disabled,
 * and the recompute button stays enabled and shows as checked. Settings, seeking, the main menu
 * and other editing controls are all off, and closing the window is vetoed.
 */
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.UiStates {
  public class RecomputeStartingOrRunningState : UiStateForOpenedProject, IUiState {
    /// <summary>
    /// The run-test button is shown sky blue and unchecked; the recompute button below is light
    /// coral and checked.
    /// </summary>
    public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties {
      BackColor = System.Drawing.Color.SkyBlue,
      ButtonIsChecked = false
    };
    public CheckboxButtonStateProperties RecomputeButtonStateProperties { get; } = new CheckboxButtonStateProperties {
      BackColor = System.Drawing.Color.LightCoral,
      ButtonIsChecked = true
    };
    /// <summary>
    /// Every main menu entry is disabled, matching IsMainMenuEnabled being false.
    /// </summary>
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

    internal RecomputeStartingOrRunningState() { }

    public bool VetoWindowClose => true;
    public bool IsResultsDisplayVisible => true;
    public bool IsRunTestButtonEnabled => false;
    public bool IsRecomputationButtonEnabled => true;
    public bool IsSnapButtonEnabled => false;
    public bool IsTestReadyButtonVisible => false;
    public bool IsSettingsEnabled => false;
    public bool AreMeasurementCheckboxesEnabled => false;
    public bool IsMainMenuEnabled => false;
    public bool IsSeekEnabled => false;
    public bool IsSavingIntervalEnabled => false;
    public bool IsBatchSizeEnabled => false;
    public bool IsTimerIntervalEnabled => false;
    /// <summary>
    /// This text is returned unconditionally, while the two properties below return it only while
    /// TestManager reports a running recomputation and return null otherwise.
    /// </summary>
    public string IsRunTestExecutingEnabled => PresenterBaseStrings.recomputingIsRunningWarning;

    public string IsRecomputeExecutingEnabled {
      get {
        return TestManager.RecomputationRunning ? PresenterBaseStrings.recomputingIsRunningWarning : null;
      }
    }

    public string IsPostProcessingExecutingEnabled {
      get {
        return TestManager.RecomputationRunning ? PresenterBaseStrings.recomputingIsRunningWarning : null;
      }
    }
    public string DoesPostProcessingNeedConfirmation => null;
  }
}
