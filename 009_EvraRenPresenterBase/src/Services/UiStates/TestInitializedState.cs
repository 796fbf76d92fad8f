/*
 * Describes the UI once a live test is initialized: the run button shows as checked in light
 * coral, and the menu, settings, seek and recompute are off. Window close is vetoed. The run
 * button stays enabled, and its execution check warns only while the test manager reports a live
 * test running; otherwise it returns null.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Services.UiStates
{
    public class TestInitializedState : UiStateForOpenedProject, IUiState
    {
        public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties()
        {
            BackColor = System.Drawing.Color.LightCoral,
            ButtonIsChecked = true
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

        internal TestInitializedState()
        {
        }





        public bool VetoWindowClose => true;
        public bool IsResultsDisplayVisible => true;
        public bool IsRunTestButtonEnabled => true;
        public bool IsRecomputationButtonEnabled => false;
        public bool IsSnapButtonEnabled => false;
        /// <summary>
        /// The test-ready button appears only when the hidden live-test settings request
        /// initialize-only runs and the test manager is waiting for its ready trigger. Reading
        /// TestManager throws if no project is open.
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
        /// Null lets the run button act while the test is initialized but not yet running.
        /// </summary>
        public string IsRunTestExecutingEnabled => TestManager.LiveTestRunning ? PresenterBaseStrings.testIsRunningWarning : null;
        /// <summary>
        /// Recompute and post-processing are both refused with the same recording warning for as
        /// long as this state is current.
        /// </summary>
        public string IsRecomputeExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
        public string IsPostProcessingExecutingEnabled => PresenterBaseStrings.recordingDataIsRunningWarning;
        public string DoesPostProcessingNeedConfirmation => null;
    }
}
