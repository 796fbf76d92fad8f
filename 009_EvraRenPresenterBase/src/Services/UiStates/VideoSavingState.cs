/*
 * Describes the UI while a video is being saved: neither the run-test nor the recompute button is
 * enabled or checked, and all editing controls and the main menu are off. Closing the window is
 * vetoed, and run, recompute and post-processing each return a fixed video-saving warning.
 */
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.UiStates {
  public class VideoSavingState : UiStateForOpenedProject, IUiState {
    /// <summary>
    /// Both buttons show as unchecked, the run button sky blue and the recompute button
    /// yellow-green, the same colors as the recompute state's run button and the test states'
    /// recompute button.
    /// </summary>
    public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties {
      BackColor = System.Drawing.Color.SkyBlue,
      ButtonIsChecked = false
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

    internal VideoSavingState() { }

    /// <summary>
    /// The results display stays visible, while every other control is disabled for the whole save.
    /// </summary>
    public bool VetoWindowClose => true;
    public bool IsResultsDisplayVisible => true;
    public bool IsRunTestButtonEnabled => false;
    public bool IsRecomputationButtonEnabled => false;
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
    /// Unlike the test and recompute states, none of these warnings depends on a TestManager flag;
    /// all three are returned unconditionally.
    /// </summary>
    public string IsRunTestExecutingEnabled => PresenterBaseStrings.runTestIfVideoSavingWarning;
    public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recomputeTestIfVideoSavingWarning;
    public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recomputeTestIfVideoSavingWarning;
    public string DoesPostProcessingNeedConfirmation => null;
  }
}
