/*
 * Coordinates one project's live tests and recomputations. It wraps a ProcessingManager built from
 * the project storage, the testing machine and the sync box, and turns each transition into a
 * DomainTestState raised through TestStateChanging and TestStateChanged. Public start, resume and
 * stop methods lock _thisLock and check the last recorded state. They then call devices,
 * processing and the testing machine in a fixed order, while asynchronous pause and finish events
 * from ProcessingManager complete the transitions. Testing machine button and test-finished events
 * stop a live test flagged as remotely handled.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow.Processing;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;

namespace EvraRen.Domain.Workflow
{
  public class DomainTestManager : SingleDisposeObject
  {
    private readonly IOpenedCameraSet? _cameraSetOrNull;
    private readonly DeviceManager _deviceManager;
    private readonly ProcessingManager _processingManager;
    private readonly ProjectStorage _projectStorage;
    private readonly TestingMachineManager _testingMachineManager;
    private readonly object _thisLock = new object();

    /// <summary>
    /// Remembers the handledRemotely flag of the last StartLiveTest or StartRecomputation, so
    /// asynchronous pause and finish events report the same flag.
    /// </summary>
    private bool _runOrRecomputeHandledRemotely;

    /// <summary>
    /// Starts as TestStopped so ProcessingReady is true for a new manager.
    /// </summary>
    private DomainTestState _lastTestLifetimeEvent = DomainTestState.TestStopped;

    internal DomainTestManager(ProjectStorage projectStorage, TestingMachineManager testingMachineManager,
      DeviceManager deviceManager, IOpenedCameraSet? cameraSetOrNull)
    {
      _projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
      _testingMachineManager = testingMachineManager ?? throw new ArgumentNullException(nameof(testingMachineManager));
      _deviceManager = deviceManager ?? throw new ArgumentNullException(nameof(deviceManager));
      _cameraSetOrNull = cameraSetOrNull;

      // The sync box is looked up once and handed to the ProcessingManager.
      var syncBox = _deviceManager.FindDeviceOfType<DigitalSyncBox>();
      _testingMachineManager.TestingMachineStartOrStopButtonPressed += TestingMachineManager_TestingMachineStartOrStopButtonPressed;
      _testingMachineManager.TestingMachineTestFinished += TestingMachineManager_TestingMachineTestFinished;

      _processingManager = new ProcessingManager(_projectStorage, _testingMachineManager.TestingMachine, syncBox);
      _processingManager.LiveTestPaused += ProcessingManager_LiveTestPaused;
      _processingManager.LiveTestFinished += ProcessingManager_LiveTestFinished;
      _processingManager.RecomputationProgressed += LongOperation_ProgressChanged;
      _processingManager.RecomputationFinished += ProcessingManager_RecomputationFinished;
      _processingManager.ComputationFailedAsync += ProcessingManager_ComputationFailedAsync;
      // Routed to the private StopLiveTest overload, which only re-raises this class's
      // StopLiveTestHandler and does not call StopLiveTest(bool, bool).
      _processingManager.StopLiveTestHandler += StopLiveTest;
    }

    public event EventHandler? StopLiveTestHandler;

    public event EventHandler<TestStateEventArgs>? TestStateChanging;

    public event EventHandler<TestStateEventArgs>? TestStateChanged;

    public event EventHandler<FailedEventArgs>? ComputationFailedAsync;

    public event EventHandler<IdentifiedProgressEventArgs>? LongOperationProgressed;

    public bool LiveTestRunning => _processingManager.LiveTestRunning;

    public bool WaitingForReadyTrigger => _processingManager.WaitingForReadyTrigger;

    public bool RecomputationRunning => _processingManager.RecomputationRunning;

    /// <summary>
    /// Example: after TestPaused or TestInitialized, StartLiveTest and StartRecomputation return
    /// without doing anything.
    /// </summary>
    public bool ProcessingReady => _lastTestLifetimeEvent == DomainTestState.TestStopped ||
                                   _lastTestLifetimeEvent == DomainTestState.RecomputeStopped;

    /// <summary>
    /// Queried on every call, so the current relay state is passed when processing starts or
    /// resumes.
    /// </summary>
    private bool UsbRelayOpen => _deviceManager.FindDeviceOfType<HwDevices.UsbRelay.IUsbRelay>().IsOpen;

    public void StartLiveTest(bool startTestingMachine, bool handledRemotely)
    {
      lock (_thisLock)
      {
        if (!ProcessingReady)
        {
          return;
        }

        // Order: announce TestStarting, prepare devices, start processing, announce
        // TestInitialized, then optionally start the testing machine.
        ChangeTestState(DomainTestState.TestStarting, handledRemotely);

        _deviceManager.PrepareDevicesToStartTest();

        _processingManager.StartLiveTest(UsbRelayOpen);

        ChangeTestState(DomainTestState.TestInitialized, handledRemotely);

        // The non-short-circuit & evaluates both operands; the machine starts only when
        // InitializeOnly is false and startTestingMachine is true.
        if (!SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.InitializeOnly & startTestingMachine)
        {
          _testingMachineManager.StartTestingMachine();
        }

        _runOrRecomputeHandledRemotely = handledRemotely;
      }
    }

    /// <summary>
    /// No ProcessingReady check or state event here; the call goes straight to the
    /// ProcessingManager.
    /// </summary>
    public void StartInitializedLiveTest(bool startTestingMachine)
    {
      lock (_thisLock)
      {
        _processingManager.StartInitializedLiveTest();
        if (startTestingMachine)
          _testingMachineManager.StartTestingMachine();
      }
    }

    public void ResumePausedLiveTest()
    {
      lock (_thisLock)
      {
        // Resuming is only possible from TestPaused, and it is always reported as not handled
        // remotely.
        if (_lastTestLifetimeEvent != DomainTestState.TestPaused)
        {
          return;
        }

        ChangeTestState(DomainTestState.TestResuming, false);

        _deviceManager.OnResumePausedTest();

        _processingManager.ResumePausedLiveTest(UsbRelayOpen);
      }
    }

    public void StopLiveTest(bool stopTestingMachine, bool handledRemotely)
    {
      lock (_thisLock)
      {
        // Repeated stops are ignored; for example, a testing machine finish event arriving after a
        // user stop returns here.
        if (!LiveTestRunning || _lastTestLifetimeEvent == DomainTestState.TestStopping)
        {
          return;
        }

        ChangeTestState(DomainTestState.TestStopping, handledRemotely);

        // stop processing data
        _processingManager.StopLiveTest();

        // stop/abort testing procedure
        if (stopTestingMachine)
        {
          _testingMachineManager.StopTestingMachineAndReturnToOrigin();
        }

        // stop trigger doer box from sending any more trigger signals
        _deviceManager.OnTestStopRequest();
      }
    }

    /// <summary>
    /// Not locked; it blocks in the ProcessingManager.
    /// </summary>
    public void WaitForLiveData()
    {
      _processingManager.WaitForLiveData();
    }

    public void SaveCurrentlyBufferedFrames()
    {
      // Blocks until the frame buffer is empty, forwarding save progress during the wait.
      IFrameStorage frameStorage = _projectStorage.FrameStorage;
      frameStorage.SavingProgressChanged += LongOperation_ProgressChanged;
      frameStorage.WaitForBufferToEmpty();
      frameStorage.SavingProgressChanged -= LongOperation_ProgressChanged;
    }

    public void StartRecomputation(bool postProcessOnly, bool handledRemotely)
    {
      lock (_thisLock)
      {
        if (!ProcessingReady)
        {
          return;
        }

        ChangeTestState(DomainTestState.RecomputeStarting, handledRemotely);

        _processingManager.StartRecomputation(postProcessOnly);

        _runOrRecomputeHandledRemotely = handledRemotely;
      }
    }

    public void StopRecomputation(bool handledRemotely)
    {
      lock (_thisLock)
      {
        // Same guard as StopLiveTest: no recomputation is running, or a stop is already under way.
        if (!RecomputationRunning || _lastTestLifetimeEvent == DomainTestState.RecomputeStopping)
        {
          return;
        }

        ChangeTestState(DomainTestState.RecomputeStopping, handledRemotely);
        _processingManager.StopRecomputation();
      }
    }

    public void StartAllCameras()
    {
      _cameraSetOrNull?.StartAll();
    }

    public void StopAllCameras()
    {
      _cameraSetOrNull?.StopAll();
    }

    public void SetCameraSynchronization(bool enableSync, CameraSyncParameters syncParameters)
    {
      if (_cameraSetOrNull == null)
      {
        throw new InvalidOperationException(nameof(_cameraSetOrNull));
      }

      // Running state is read before the project storage changes synchronization, and cameras are
      // restarted only if they were running.
      bool cameraSetRunning = _cameraSetOrNull.IsRunning;
      _projectStorage.SetCameraSynchronization(enableSync, syncParameters);

      if (cameraSetRunning)
      {
        StartAllCameras();
      }
    }

    private void ProcessingManager_LiveTestPaused(object? sender, EventArgs e)
    {
      _deviceManager.OnTestPaused();
      ChangeTestState(DomainTestState.TestPaused, _runOrRecomputeHandledRemotely);
    }

    private void ProcessingManager_LiveTestFinished(object? sender, EventArgs e)
    {
      HiddenSettings hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();

      // When data was not computed during the test, the method waits for the storage notifier
      // before deciding about cameras.
      if (!hiddenSettings.LiveTestParameters.DataComputed)
      {
        _projectStorage.WaitForNotifierToFinishAfterTest();
      }

      // Cameras stop only if frames exist, none were discarded, and FramesSaved is set.
      if (!_projectStorage.IsEmpty && _projectStorage.NumberOfDiscardedFrames == 0 && hiddenSettings.LiveTestParameters.FramesSaved)
      {
        StopAllCameras();
      }

      _deviceManager.OnTestStopped();
      ChangeTestState(DomainTestState.TestStopped, _runOrRecomputeHandledRemotely);
    }

    private void LongOperation_ProgressChanged(object? sender, IdentifiedProgressEventArgs args)
    {
      LongOperationProgressed?.Invoke(sender, args);
    }

    private void ProcessingManager_RecomputationFinished(object? sender, EventArgs e)
    {
      ChangeTestState(DomainTestState.RecomputeStopped, _runOrRecomputeHandledRemotely);
    }

    private void ProcessingManager_ComputationFailedAsync(object? sender, FailedEventArgs e)
    {
      ComputationFailedAsync?.Invoke(sender, e);
    }

    /// <summary>
    /// A test finished on the testing machine stops the live test and returns the machine to its
    /// origin, flagged as remote.
    /// </summary>
    private void TestingMachineManager_TestingMachineTestFinished(object? sender, EventArgs e)
    {
      StopLiveTest(stopTestingMachine: true, handledRemotely: true);
    }

    private void TestingMachineManager_TestingMachineStartOrStopButtonPressed(object? sender, EventArgs e)
    {
      StopLiveTest(stopTestingMachine: true, handledRemotely: true);
    }

    /// <summary>
    /// TestStateChanging fires before the field changes, so its handlers still see the previous
    /// ProcessingReady value.
    /// </summary>
    private void ChangeTestState(DomainTestState eventType, bool handledRemotely)
    {
      TestStateChanging?.Invoke(this, new TestStateEventArgs(eventType, handledRemotely));
      _lastTestLifetimeEvent = eventType;
      TestStateChanged?.Invoke(this, new TestStateEventArgs(eventType, handledRemotely));
    }

    // Handles the StopLiveTestHandler from ProcessingManager
    private void StopLiveTest(object? sender, EventArgs e)
    {
      // Raised with null sender and null arguments.
      StopLiveTestHandler?.Invoke(null, null);
    }

    /// <summary>
    /// The TestingMachineManager is shared through ApplicationDomainServices, so its event
    /// subscriptions are removed here.
    /// </summary>
    protected override void DisposeManagedResources()
    {
      _testingMachineManager.TestingMachineStartOrStopButtonPressed -= TestingMachineManager_TestingMachineStartOrStopButtonPressed;
      _testingMachineManager.TestingMachineTestFinished -= TestingMachineManager_TestingMachineTestFinished;
      _processingManager.Dispose();
    }
  }

  /// <summary>
  /// Live tests move Starting, Initialized, then optionally Paused and Resuming, then Stopping and
  /// Stopped; recomputation moves Starting, optionally Stopping, then Stopped.
  /// </summary>
  public enum DomainTestState
  {
    TestStarting,

    TestInitialized,

    TestPaused,

    TestResuming,

    TestStopping,

    TestStopped,

    RecomputeStarting,

    RecomputeStopping,

    RecomputeStopped,
  }

  /// <summary>
  /// DomainProjectManager calls OnProjectClosing while the services are still undisposed, and
  /// OnProjectOpened once they are current.
  /// </summary>
  public interface IDomainProjectLifetimeEventListener
  {
    void OnProjectOpened(ProjectDomainServices services);

    void OnProjectClosing(ProjectDomainServices services);
  }
}
