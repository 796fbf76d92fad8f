/*
 * Mirrors the testing machine into its panel while the window is open. On opening, the view gets
 * the configured machine's description and a first state. After that, every UI heart beat repeats
 * the same state check until the handler is removed on closing. Because one method does both the
 * first and the repeated update, the panel is right even before the first beat arrives.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Shows the active testing machine and, on each UI heart beat, its last sensor readings; the panel is enabled
    /// while the machine is connected.
    /// </summary>
    public class TestingMachinePanelPresenter : MasterViewProjectLifetimeAwarePresenter<ITestingMachinePanelView>
    {
        private readonly TestingMachineManager _testingMachineManager;
        private readonly IHeartBeatProvider _heartBeatProvider;

        protected TestingMachinePanelPresenter(EvraRenApplicationUiServices appServices, ITestingMachinePanelView view)
            : base(appServices, view)
        {
            _testingMachineManager = appServices.TestingMachineManager;
            _heartBeatProvider = appServices.HeartBeatProvider;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The name comes from the machine chosen in the settings and is read once per opening.
            // The state below comes from the manager's current machine object instead.
            MasterView.TestingMachineName = SettingsLocator.Instance.GetSettings<SystemSettings>()
                                                           .TestingMachineParameters.ActiveTestingMachine.GetDescription();
            ShowMachineState();
            _heartBeatProvider.UiHeartBeat += HeartBeatProvider_UiHeartBeat;
        }

        protected override void OnWindowClose()
        {
            _heartBeatProvider.UiHeartBeat -= HeartBeatProvider_UiHeartBeat;

            base.OnWindowClose();
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        private void HeartBeatProvider_UiHeartBeat(object sender, HeartBeatEventArgs e)
        {
            ShowMachineState();
        }

        private void ShowMachineState()
        {
            ITestingMachine machine = _testingMachineManager.TestingMachine;
            // The machine is read again on every call, since the manager may hold none. A null or
            // disconnected machine disables the panel and sends it no readings.
            bool connected = machine != null && machine.GetIsConnected();

            MasterView.UiEnabled(connected);
            if (connected)
            {
                MasterView.ShowSensorData(machine.GetLastSensorData());
            }
        }
    }
}
