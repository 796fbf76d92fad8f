using System;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Represents smart manager storing handle to some HW device with basic logic of
    /// handling the device over the measurement. This interface is base for creating
    /// some abstract HW handler storing specifict types of HW devices.
    /// </summary>
    public interface IDeviceHandler : IDisposable
    {
        /// <summary>
        /// Gets HW device handle.
        /// </summary>
        IHwDevice Device { get; }

        /// <summary>
        /// This method is called before any starting of the test.
        /// </summary>
        void PrepareToStartTest();
        
        /// <summary>
        /// This method is called when the test has been paused.
        /// </summary>
        void OnTestPaused();
        
        /// <summary>
        /// This method is called when the test has been resumed after pause.
        /// </summary>
        void OnResumePausedTest();
        
        /// <summary>
        /// This method is called when the test has been ordered to stop.
        /// </summary>
        void OnTestStopRequest();
        
        /// <summary>
        /// This method is called when the test has been stopped.
        /// </summary>
        void OnTestStopped();
    }
}
