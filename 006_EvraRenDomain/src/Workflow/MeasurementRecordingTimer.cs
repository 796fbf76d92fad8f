namespace EvraRen.Domain.Workflow
{
    using System;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Utilities;
    using EvraRen.Utilities.DomainTools;

    /// <summary>
    /// Provider for periodically recording measurements from a testing system.
    /// </summary>
    public sealed class MeasurementRecordingTimer : IDisposable
    {
        private readonly DomainTestManager _testManager;
        private readonly bool _testingMachineAutoStart;
        private readonly PeriodicThreadTimer _timer;

        private DateTime _lastTick = DateTime.MinValue;
        private volatile bool _recordingPaused = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementRecordingTimer"/> class.
        /// </summary>
        /// <param name="testManager">The test manager.</param>
        /// <param name="testingMachineAutoStart">if set to <see langword="true"/> starts/stops test on related testing machine too.</param>
        public MeasurementRecordingTimer(DomainTestManager testManager, bool testingMachineAutoStart)
        {
            _testManager = testManager ?? throw new ArgumentNullException(nameof(testManager));
            _testingMachineAutoStart = testingMachineAutoStart;

            LiveTestParameters liveTestPars = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;

            _timer = TimerFactory.CreateTimerWithTickInterval((int)(liveTestPars.TimerIntervalMinutes * (60 * 1000)));
            _timer.NextTick += Timer_NextTick;

            _testManager.TestStateChanging += TestManager_TestLifetimeEvent;
        }

        /// <summary>
        /// Gets a value indicating whether an interval recording process is running at the moment.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return !_recordingPaused;
            }
        }

        /// <summary>
        /// Gets the length of the time timer is expected to wait before next recording should take place.
        /// </summary>
        public TimeSpan TimeUntilNextRecording
        {
            get
            {
                return _lastTick + TimeSpan.FromMilliseconds(_timer.TimerPeriodMs) - DateTime.Now;
            }
        }

        /// <summary>
        /// Releases all resources used by this service.
        /// </summary>
        public void Dispose()
        {
            _timer.NextTick -= Timer_NextTick;
            _timer.Dispose();

            _testManager.TestStateChanging -= TestManager_TestLifetimeEvent;
        }

        /// <summary>
        /// Starts this timer.
        /// </summary>
        public void Start()
        {
            _recordingPaused = false;
            _lastTick = DateTime.Now;

            _testManager.StartLiveTest(_testingMachineAutoStart, true);
            _timer.Start();
        }

        /// <summary>
        /// Stops this recording timer.
        /// </summary>
        public void Stop()
        {
            _testManager.StopLiveTest(_testingMachineAutoStart, true);
            _timer.Stop();
            _recordingPaused = true;
        }

        private void Timer_NextTick(object sender, EventArgs e)
        {
            if (_recordingPaused)
            {
                _lastTick = DateTime.Now;

                _testManager.ResumePausedLiveTest();
                _recordingPaused = false;
            }
        }

        private void TestManager_TestLifetimeEvent(object sender, TestStateEventArgs e)
        {
            if (e.TestState == DomainTestState.TestPaused)
            {
                _recordingPaused = true;
            }
        }
    }
}
