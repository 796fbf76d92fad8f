using System;
using EvraRen.Domain.HwDevices.UsbRelay;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Drives every relay output on at start and resume, and off at pause and stop.
    /// </summary>
    public class UsbRelayManager : IDeviceHandler
    {
        private IUsbRelay _usbRelay;

        public UsbRelayManager(IUsbRelay usbRelay)
        {
            _usbRelay = usbRelay ?? throw new ArgumentNullException();
        }

        public IHwDevice Device => _usbRelay;

        private void Start()
        {
            // A relay that is not open is ignored silently, because UsbRelay would throw in this
            // case.
            if (_usbRelay.IsOpen)
            {
                _usbRelay.SetStateToAllOutputs(true);
            }
        }

        private void Stop()
        {
            if (_usbRelay.IsOpen)
            {
                _usbRelay.SetStateToAllOutputs(false);
            }
        }

        public void PrepareToStartTest()
        {
            Start();
        }

        public void OnTestPaused()
        {
            Stop();
        }

        public void OnResumePausedTest()
        {
            Start();
        }

        /// <summary>
        /// Outputs stay on until OnTestStopped, not when the stop is requested.
        /// </summary>
        public void OnTestStopRequest()
        {

        }

        public void OnTestStopped()
        {
            Stop();
        }

        public void Dispose()
        {
            // Nulled after disposal so repeated Dispose calls are no-ops.
            if (_usbRelay != null)
            {
                _usbRelay.Dispose();
                _usbRelay = null;
            }
        }
    }
}
