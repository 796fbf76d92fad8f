namespace EvraRen.Domain.HwDevices.LaserPointer
{
    /// <summary>
    /// Represents manager storing handle to smart laser pointer with basic logic
    /// for turning the device on and off at the specific moment defined by test
    /// workflow. This instance is intended to be constructed per once measurement.
    /// </summary>
    public class LaserPointerManager : IDeviceHandler
    {
        #region Instance fields

        private readonly ILaserPointer _laserPointer;

        #endregion

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="laserPointer">
        /// Smart laser pointer device handle.
        /// </param>
        public LaserPointerManager(ILaserPointer laserPointer)
        {
            _laserPointer = laserPointer
                            ?? throw new System.ArgumentNullException(nameof(laserPointer));
        }

        #region Instance methods + IDeviceHandler members

        /// <summary>
        /// Gets smart laser pointer device handle.
        /// </summary>
        public IHwDevice Device => _laserPointer;

        /// <summary>
        /// This method is called before any starting of the test.
        /// </summary>
        public void PrepareToStartTest()
        {
            // Every switch is guarded by EnsureConnected, so an unreachable port only skips the
            // switch instead of throwing out of the test workflow.
            if (_laserPointer.EnsureConnected())
            {
                // The pointer is kept off while the test runs: off on start and resume, on when
                // paused or stopped.
                _laserPointer.TurnOff();
            }
        }

        /// <summary>
        /// This method is called when the test has been paused.
        /// </summary>
        public void OnTestPaused()
        {
            if (_laserPointer.EnsureConnected())
            {
                // Lit while paused, so the camera can be aimed between runs; it goes off again
                // when the test resumes.
                _laserPointer.TurnOn();
            }
        }

        /// <summary>
        /// This method is called when the test has been resumed after pause.
        /// </summary>
        public void OnResumePausedTest()
        {
            if (_laserPointer.EnsureConnected())
            {
                _laserPointer.TurnOff();
            }
        }

        /// <summary>
        /// This method is called when the test has been ordered to stop.
        /// </summary>
        public void OnTestStopRequest()
        {
            // It's no problem if the laser pointer is still turned on.
            // It can be turned off at the OnTestStopped event.
        }

        /// <summary>
        /// This method is called when the test has been stopped.
        /// </summary>
        public void OnTestStopped()
        {
            if (_laserPointer.EnsureConnected())
            {
                // Turns the pointer back on once the test has ended; stop requests leave its state
                // unchanged.
                _laserPointer.TurnOn();
            }
        }

        /// <summary>
        /// Disposes the LaserPointerManager instance and internal resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing the manager also disposes the pointer and its port, so the pointer cannot
            // be reused by another manager.
            _laserPointer.Dispose();
        }

        #endregion
    }
}
