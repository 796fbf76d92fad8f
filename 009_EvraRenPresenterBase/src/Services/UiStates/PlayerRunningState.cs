/*
 * Describes the UI while the player is running: the main menu, settings, recording options and
 * both action buttons are off, and only seeking through results stays enabled. The three execution
 * checks return fixed warnings without consulting the project, so a live test, recompute and
 * post-processing are all refused; post-processing reuses the recompute warning text.
 */
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.UiStates
{
    public class PlayerRunningState : UiStateForOpenedProject, IUiState
    {
        public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties()
        {
            BackColor = System.Drawing.Color.SkyBlue,
            ButtonIsChecked = false
        };
        public CheckboxButtonStateProperties RecomputeButtonStateProperties { get; } = new CheckboxButtonStateProperties()
        {
            BackColor = System.Drawing.Color.YellowGreen,
            ButtonIsChecked = false
        };
        public MainMenuState MainMenuState { get; } = new MainMenuState()
        {
            CreateNewProjectEnabled = false,
            LoadProjectEnabled = false,
            SaveProjectEnabled = false,
            CloseProjectEnabled = false,
            ImportEnabled = false,
            ExportEnabled = false,
            PresentationSettingsEnabled = false,
            CommputationSettingsEnabled = false,
            ToolsEnabled = false,
        };

        internal PlayerRunningState()
        {
        }
        
        /// <summary>
        /// Closing the window is vetoed in this state, whereas DataProcessingReadyState allows it.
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

        /// <summary>
        /// Seeking is the one interactive control left on besides the results display.
        /// </summary>
        public bool IsSeekEnabled => true;

        public bool IsSavingIntervalEnabled => false;

        public bool IsBatchSizeEnabled => false;

        public bool IsTimerIntervalEnabled => false;

        public string IsRunTestExecutingEnabled => PresenterBaseStrings.runTestIfPlayerRunningWarning;
        public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recomputeTestIfPlayerRunningWarning;
        public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recomputeTestIfPlayerRunningWarning;
        /// <summary>
        /// Null means no confirmation prompt; post-processing is refused here anyway by its
        /// execution check.
        /// </summary>
        public string DoesPostProcessingNeedConfirmation => null;
    }
}
