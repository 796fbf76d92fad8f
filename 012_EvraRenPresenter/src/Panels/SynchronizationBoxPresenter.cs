/*
 * Keeps the view's frequency current while the window is open. The device is looked up once when
 * the presenter is built, and its last value is pushed when the window opens. Each detection event
 * is then forwarded to the view until the window closes. Opening or closing a project changes
 * nothing here.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Shows the input signal frequency that the digital synchronization box detects.
    /// </summary>
    public class SynchronizationBoxPresenter : MasterViewProjectLifetimeAwarePresenter<ISynchronizationBoxView>
    {
        private readonly DigitalSyncBox _digitalSyncBox;

        protected SynchronizationBoxPresenter(EvraRenApplicationUiServices appServices, ISynchronizationBoxView view)
            : base(appServices, view)
        {
            // The window handlers use this without a null check, so a device of this type must be
            // registered before the window opens.
            _digitalSyncBox = appServices.DeviceManager.FindDeviceOfType<DigitalSyncBox>();
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The last detected frequency is shown at once; later detections follow through the event.
            MasterView.SetDetectedInputSignalFreqHz(_digitalSyncBox.LastInputSignalFreq);
            _digitalSyncBox.InputFrequencyDetected += DigitalSyncBox_InputFrequencyDetected;
        }

        protected override void OnWindowClose()
        {
            // Removing the handler first keeps the device from calling into a closed view, and the
            // event no longer holds a reference to this presenter.
            _digitalSyncBox.InputFrequencyDetected -= DigitalSyncBox_InputFrequencyDetected;

            base.OnWindowClose();
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        private void DigitalSyncBox_InputFrequencyDetected(object sender, DigitalSyncBoxInputFreqArgs e)
        {
            MasterView.SetDetectedInputSignalFreqHz(e.DetectedInputSignalFreqHz);
        }
    }
}
