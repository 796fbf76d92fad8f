using System.Threading;
using InputOutputHelper;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Wraps the communication object; Open replaces any existing link, and releasing the link
    /// drives the outputs off first.
    /// </summary>
    public class UsbRelay : IUsbRelay
    {
        private UsbRelayCommunication _communication;

        public bool IsOpen => _communication != null && _communication.IsOpen;

        public void Open(ComDataParameters connectionParams, int timeoutMs)
        {
            ReleaseCommunicationIfAny();
            _communication = new UsbRelayCommunication(new UsbRelayParser(), timeoutMs);
            _communication.OpenDevice(connectionParams);
        }

        public void SetStateToAllOutputs(bool active)
        {
            // Throws NullReferenceException, not UsbRelayException, if Open was never called.
            if (!_communication.IsOpen)
            {
                throw new UsbRelayException("Device is not open.");
            }

            _communication.SetStateToAllOutputs(active);
            if (active)
            {
                // The wait applies only when switching on, so that the caller returns after the
                // relays have settled.
                var delay = SettingsLocator.Instance.GetSettings<SystemSettings>().UsbRelayParameters.SwitchStateDelayMs;
                Thread.Sleep(delay);
            }
        }

        public bool GetStateOfAllOutputs()
        {
            if (!_communication.IsOpen)
            {
                throw new UsbRelayException("Device is not open.");
            }

            return _communication.GetStateOfAllOutputs();
        }

        public void Dispose()
        {
            ReleaseCommunicationIfAny();
        }

        private void ReleaseCommunicationIfAny()
        {
            if (_communication != null)
            {
                try
                {
                    if (_communication.IsOpen)
                    {
                        // Outputs are switched off before the port is released so the hardware is not
                        // left energised.
                        _communication.SetStateToAllOutputs(false);
                    }
                }
                finally
                {
                    _communication.ReleaseDeviceIfAny();
                    _communication = null;
                }
            }
        }
    }
}
