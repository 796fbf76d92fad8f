using System;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Adapts the sync box to the test lifecycle; only the start phase does any work.
    /// </summary>
    public sealed class DigitalSyncBoxManager : IDeviceHandler
    {
        public DigitalSyncBoxManager(DigitalSyncBox syncBox)
        {
            SyncBox = syncBox ?? throw new ArgumentNullException();
        }

        private DigitalSyncBox SyncBox { get; set; }

        public IHwDevice Device => SyncBox;

        public void PrepareToStartTest()
        {
            // Skipped when the port is closed, so the phase step stays unrequested until a
            // connected start.
            if (SyncBox.IsConnected)
            {
                SyncBox.PerpareForStart();
            }
        }

        public void OnTestPaused()
        {
        }

        public void OnResumePausedTest()
        {
        }

        public void OnTestStopRequest()
        {

        }

        public void OnTestStopped()
        {
        }

        public void Dispose()
        {
            // Null after the first call, so a second Dispose does nothing.
            if (SyncBox != null)
            {
                SyncBox.Dispose();
                SyncBox = null;
            }
        }
    }
}
