/*
 * Describes the UI when no project is open: the main menu offers only creating and loading a
 * project, results are hidden, seeking and the action buttons are off, and every execution check
 * returns a closed-project warning. It derives from UiStateBase rather than
 * UiStateForOpenedProject, so it never touches project storage and needs no opened-project
 * services.
 */
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.UiStates
{
    public class ProjectClosedState : UiStateBase, IUiState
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
            CreateNewProjectEnabled = true,
            LoadProjectEnabled = true,
            SaveProjectEnabled = false,
            CloseProjectEnabled = false,
            ImportEnabled = false,
            ExportEnabled = false,
            PresentationSettingsEnabled = false,
            CommputationSettingsEnabled = false,
            ToolsEnabled = false,
        };

        internal ProjectClosedState()
        {
        }
        
        public bool VetoWindowClose => false;

        public bool IsResultsDisplayVisible => false;

        public bool IsRunTestButtonEnabled => false;

        public bool IsRecomputationButtonEnabled => false;

        public bool IsSnapButtonEnabled => false;

        public bool IsTestReadyButtonVisible => false;


        /// <summary>
        /// Settings stay enabled with no project open, unlike the measurement-related controls
        /// below.
        /// </summary>
        public bool IsSettingsEnabled => true;

        public bool AreMeasurementCheckboxesEnabled => false;

        public bool IsMainMenuEnabled => true;

        public bool IsSeekEnabled => false;

        public bool IsSavingIntervalEnabled => false;

        public bool IsBatchSizeEnabled => false;

        public bool IsTimerIntervalEnabled => false;

        public string IsRunTestExecutingEnabled => PresenterBaseStrings.runTestOnClosedProjectWarning;
        public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recomputeTestOnClosedProjectWarning;
        /// <summary>
        /// Post-processing reports the same closed-project warning text as recompute.
        /// </summary>
        public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recomputeTestOnClosedProjectWarning;
        public string DoesPostProcessingNeedConfirmation => null;
    }
}
