using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Manual control of the testing machine: motor, crosshead moves and steps, stop, preload and
    /// free run of the active testing procedure, and the choice of that procedure.
    /// </summary>
    public class TestingMachineControlPanelPresenter : MasterViewProjectLifetimeAwarePresenter<ITestingMachineControlPanelView>
    {
        private readonly TestingMachineManager _testingMachineManager;
        private readonly SystemSettings _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

        protected TestingMachineControlPanelPresenter(EvraRenApplicationUiServices appServices,
            ITestingMachineControlPanelView view)
            : base(appServices, view)
        {
            _testingMachineManager = appServices.TestingMachineManager;
            AppFilePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
        }

        public TestingProcedureManager ProcedureManager => TestingProcedureManager.Instance;

        public AppFilePaths AppFilePaths { get; }

        /// <summary>
        /// True when the machine is a connected strain amplifier, whose channels the settings edit.
        /// </summary>
        public bool TensoampConnected => _testingMachineManager.TestingMachine is IAnalogBridgeTestingMachine machine &&
                                         machine.GetIsConnected();

        private IControllableTestingMachine MachineOrNull => _testingMachineManager.ControlableTestingMachineOrNull;

        private ManualControlParameters ManualControl => _systemSettings.TestingMachineParameters.ManualControlParameters;

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            _testingMachineManager.TestingMachineTestFinished += TestingMachineManager_TestingMachineTestFinished;
            MasterView.UpdateProcedureListInUi(ProcedureManager.Presets, ProcedureManager.ActiveProcedure);
            EnableUiControls();
        }

        protected override void OnWindowClose()
        {
            _testingMachineManager.TestingMachineTestFinished -= TestingMachineManager_TestingMachineTestFinished;

            base.OnWindowClose();
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            // The test drives the machine, so manual control is locked while it runs.
            if (e.TestState == DomainTestState.TestStarting)
            {
                MasterView.EnableUiControls(false);
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            if (e.TestState == DomainTestState.TestStopped)
            {
                EnableUiControls();
            }
        }

        public void SetMotorState(bool onNotOff)
        {
            MachineOrNull?.SetMotorState(onNotOff);
        }

        /// <summary>
        /// Moves the crosshead until stopped, at the slow manual speed when digital and at the fast
        /// one otherwise.
        /// </summary>
        public void MoveCrossHead(bool moveUp, bool digital)
        {
            var speedMmPerMin = digital ? ManualControl.MovementSpeedSlowMmPerMin : ManualControl.MovementSpeedFastMmPerMin;
            MachineOrNull?.MoveContinuously(moveUp, speedMmPerMin / 60.0);
        }

        /// <summary>
        /// Moves the crosshead by one mouse step from its last position, the slow step when digital
        /// and the fast one otherwise; nothing moves while the position is unknown.
        /// </summary>
        public void StepCrossHead(bool moveUp, bool digital)
        {
            var machine = MachineOrNull;
            var positionMm = machine?.GetLastSensorData().PositionMm;
            if (positionMm == null)
            {
                return;
            }

            var stepMm = digital ? ManualControl.MouseStepSlowMm : ManualControl.MouseStepFastMm;
            var speedMmPerMin = digital ? ManualControl.MovementSpeedSlowMmPerMin : ManualControl.MovementSpeedFastMmPerMin;
            machine.MoveToPos(positionMm.Value + (moveUp ? stepMm : -stepMm), speedMmPerMin / 60.0);
        }

        public void HaltTheMachine()
        {
            MachineOrNull?.Stop();
        }

        public void Preload()
        {
            MachineOrNull?.Preload(ProcedureManager.ActiveProcedure.PreloadParameters);
        }

        /// <summary>
        /// Runs the active procedure on the machine without a measurement.
        /// </summary>
        public void StartFreeRun()
        {
            MasterView.EnableUiControls(false);
            _testingMachineManager.StartTestingMachine();
        }

        public void StopFreeRun()
        {
            _testingMachineManager.StopTestingMachineAndReturnToOrigin();
            EnableUiControls();
        }

        /// <summary>
        /// Keeps the channel settings of the strain amplifier and sends them to it.
        /// </summary>
        public void ConfigureTensoampChannels(TensoampChannelConfigs channels)
        {
            _systemSettings.HiddenSystemInfo.TensoampChannelConfigs = channels;
            (_testingMachineManager.TestingMachine as IAnalogBridgeTestingMachine)?.Initialize(channels);
        }

        /// <summary>
        /// Keeps the name of the chosen procedure, which is active again at the next start.
        /// </summary>
        public void SetActiveProcedureName(string name)
        {
            _systemSettings.HiddenSystemInfo.LastProcedureName = name;
        }

        private void TestingMachineManager_TestingMachineTestFinished(object sender, System.EventArgs e)
        {
            MasterView.TestFinished();
        }

        /// <summary>
        /// The machine controls are enabled only with a controllable machine; the settings stay
        /// available without one.
        /// </summary>
        private void EnableUiControls()
        {
            MasterView.EnableUiControls(MachineOrNull != null && MachineOrNull.GetIsConnected());
            MasterView.EnableSettings();
        }
    }
}
