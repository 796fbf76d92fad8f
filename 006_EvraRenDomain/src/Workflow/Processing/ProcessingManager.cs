using System;
using System.Linq;
using log4net;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Workflow.Processing;

/// <summary>
///     Handles the processing of data for one <see cref="ProjectStorage" />.
/// </summary>
internal class ProcessingManager : IDisposable
{
    /// <summary>
    ///     Records new frames from the cameras.
    /// </summary>
    private readonly FramesRecorder _frameRecorder;

    /// <summary>
    ///     Valid only if the project is a live project.
    ///     Computes the data for live test only.
    /// </summary>
    private readonly StorageDataComputer _liveDataComputer;

    /// <summary>
    ///     Computes the data for recomputation only.
    /// </summary>
    private readonly StorageDataComputer _offlineDataComputer;

    /// <summary>
    ///     Computes the post processing data for recomputation only.
    /// </summary>
    private readonly StorageDataPostProcessor _offlineDataPostProcessor;

    /// <summary>
    ///     The storage for this project.
    /// </summary>
    private readonly ProjectStorage _projectStorage;

    /// <summary>
    ///     For recomputation only.
    ///     Finds the indices of frames that should be computed.
    /// </summary>
    private readonly RecomputationFramesProvider _recomputationFrameProvider;

    /// <summary>
    ///     For recomputation only.
    ///     Finds the indices of frames on which post processing should be executed.
    /// </summary>
    private readonly RecomputationFramesProvider _postProcessingFramesProvider;
    /// <summary>
    /// Set only when this manager switched the lights on, so pausing or finishing never switches
    /// off lights that were turned on by someone else.
    /// </summary>
    private bool _turnLightsOff;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProcessingManager" /> class.
    /// </summary>
    public ProcessingManager(ProjectStorage projectStorage, ITestingMachine testingMachine,
        DigitalSyncBox digitalSyncBox)
    {
        _projectStorage = projectStorage;

        // A camera set exists only for live projects; without it the recorder and live computer
        // stay null and every live-test method throws or is skipped.
        if (projectStorage.CameraSet != null)
        {
            _frameRecorder = new FramesRecorder(projectStorage, testingMachine, digitalSyncBox);
            _frameRecorder.Paused += FrameRecorder_Paused;
            _frameRecorder.Finished += FrameRecorder_Finished;
            // Live frames come straight from the storage acting as frame provider; passing false
            // means frame arrival does not block until computation ends, so recording keeps pace
            // with the cameras.
            _liveDataComputer = new StorageDataComputer(projectStorage, projectStorage, false);
        }

        _recomputationFrameProvider = new RecomputationFramesProvider(projectStorage);
        _recomputationFrameProvider.IdentifiedProgressChanged += (s, e) =>
            RecomputationProgressed?.Invoke(this, e);
        _recomputationFrameProvider.TaskFinished += RecomputationFrameProvider_TaskFinished;
        // Recomputation passes true, so each frame waits for its computation to finish before the
        // provider raises the next index.
        _offlineDataComputer = new StorageDataComputer(projectStorage, _recomputationFrameProvider, true);

        _postProcessingFramesProvider = new RecomputationFramesProvider(projectStorage);
        _postProcessingFramesProvider.IdentifiedProgressChanged += (s, e) =>
            RecomputationProgressed?.Invoke(this, e);
        // Both providers share one finished handler, so a post-processing run also resets the
        // offline computer and raises RecomputationFinished.
        _postProcessingFramesProvider.TaskFinished += RecomputationFrameProvider_TaskFinished;
        _offlineDataPostProcessor = new StorageDataPostProcessor(projectStorage, _postProcessingFramesProvider);
    }

    /// <summary>
    ///     Indicates whether the live test is currently running.
    /// </summary>
    public bool LiveTestRunning { get; private set; }

    /// <summary>
    ///     Indicates whether the live test current waits for being ready to be respected.
    /// </summary>
    public bool WaitingForReadyTrigger => _frameRecorder?.WaitingForReadyTrigger ?? false;

    /// <summary>
    ///     Indicates whether the recomputation is currently running.
    /// </summary>
    public bool RecomputationRunning { get; private set; }

    /// <inheritdoc />
    public void Dispose()
    {
        // The offline computer and post processor unsubscribe from their providers before the
        // providers are disposed; the live parts are null-checked because offline projects never
        // create them.
        _offlineDataComputer.Dispose();
        _offlineDataPostProcessor.Dispose();
        _recomputationFrameProvider.Dispose();
        _postProcessingFramesProvider.Dispose();
        _liveDataComputer?.Dispose();
        _frameRecorder?.Dispose();
    }

    /// <summary>
    ///     Event raised when the live test is paused by the frame recorder
    ///     (for example when the batch size is reached).
    /// </summary>
    public event EventHandler LiveTestPaused;

    /// <summary>
    ///     Event raised when the live test is finished (interrupted or complete).
    /// </summary>
    public event EventHandler LiveTestFinished;

    /// <summary>
    ///     Event raised when the progress of the recomputation changes.
    /// </summary>
    public event EventHandler<IdentifiedProgressEventArgs> RecomputationProgressed;

    /// <summary>
    ///     Event raised when the recomputation finished (interrupted or complete).
    /// </summary>
    public event EventHandler RecomputationFinished;

    /// <summary>
    ///     Event raised when a computation failed asynchronously.
    ///     The failure is reported on the next main thread operation.
    /// </summary>
    public event EventHandler<FailedEventArgs> ComputationFailedAsync
    {
        // Subscribers are forwarded to the computers instead of being stored here, so a handler
        // added before the live computer exists would not reach it; the live computer is created
        // only in the constructor.
        add
        {
            if (_liveDataComputer != null)
            {
                _liveDataComputer.ComputationFailedAsync += value;
            }

            _offlineDataComputer.ComputationFailedAsync += value;
        }
        remove
        {
            if (_liveDataComputer != null)
            {
                _liveDataComputer.ComputationFailedAsync -= value;
            }

            _offlineDataComputer.ComputationFailedAsync -= value;
        }
    }

    /// <summary>
    ///     Starts a new live test. Valid only for live projects.
    /// </summary>
    public void StartLiveTest(bool usbRelayOpen)
    {
        if (_frameRecorder == null)
        {
            throw new InvalidOperationException("Cannot run live test for offline project.");
        }

        // Storage is locked and reset and the live computer is reset before the recorder is
        // initialized, so no stale computers or frames from a previous test see the first new
        // frame.
        LiveTestRunning = true;
        _projectStorage.LockProject();
        _projectStorage.ReInitialize(true);
        _projectStorage.StoreTemperatureRangeOfThermalCameras();
        _liveDataComputer.RequestReset();
        _frameRecorder.RequestInitialize();

        // With InitializeOnly the recorder stays initialized but waiting for the ready trigger;
        // StartInitializedLiveTest later resumes it.
        if (!SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.InitializeOnly)
        {
            _frameRecorder.ResumeAfterPause();
        }

        TurnLightsOnIfNeeded(usbRelayOpen);
        // Subscribing here and unsubscribing in FrameRecorder_Finished keeps one handler per test;
        // a second start without a finish would add a duplicate.
        _projectStorage.CameraSet.StopAllDueToCameraDisconnectionHandler += StopLiveTest;
        _projectStorage.CameraSet.StartAll();
    }

    public event EventHandler StopLiveTestHandler;

    /// <summary>
    /// Raised with null sender and args, so handlers must not rely on either.
    /// </summary>
    private void StopLiveTest(object sender, EventArgs e)
    {
        StopLiveTestHandler?.Invoke(null, null);
    }

    /// <summary>
    ///     Starts an initialized live test. Valid only for live projects.
    /// </summary>
    public void StartInitializedLiveTest()
    {
        if (_frameRecorder == null)
        {
            throw new InvalidOperationException("Cannot run live test for offline project.");
        }

        if (_frameRecorder.Initialized == false)
        {
            throw new InvalidOperationException("Live test is not initialized.");
        }

        _frameRecorder.ResumeAfterPause();
    }

    /// <summary>
    ///     Resumes a live test paused by the frame recorder (e.g. by reaching batch size). Valid only for live projects.
    /// </summary>
    public void ResumePausedLiveTest(bool usbRelayOpen)
    {
        if (_frameRecorder == null)
        {
            throw new InvalidOperationException("Cannot resume live test for offline project.");
        }

        TurnLightsOnIfNeeded(usbRelayOpen);
        _frameRecorder.ResumeAfterPause();
    }

    /// <summary>
    ///     Stops the live test. The event <see cref="LiveTestFinished" /> is raised when the test is finished.
    ///     Valid only for live projects.
    /// </summary>
    public void StopLiveTest()
    {
        if (_frameRecorder == null)
        {
            throw new InvalidOperationException("Cannot stop live test for offline project.");
        }

        // The computer is cancelled first so queued work stops while the recorder finishes; the
        // recorder's Finished event then resets the computer.
        _liveDataComputer.RequestCancel();
        _frameRecorder.RequestStop();
    }

    /// <summary>
    ///     Waits until all data are computed for the live test (i.e. blocks until the last frame was processed).
    /// </summary>
    public void WaitForLiveData()
    {
        if (_liveDataComputer == null)
        {
            throw new InvalidOperationException("Cannot wait for live data in an offline project.");
        }

        _liveDataComputer.Wait();
    }

    /// <summary>
    ///     Starts the recomputation of the project.
    /// </summary>
    /// <param name="postProcessOnly">
    ///     Value indicating whether to run only post processors. If <c>false</c>, all existing data
    ///     for this project will be deleted and all computations will be run.
    /// </param>
    public void StartRecomputation(bool postProcessOnly)
    {
        RecomputationRunning = true;
        // Cameras are stopped so no new frames are written while stored frames are recomputed.
        _projectStorage.CameraSet?.StopAll();
        _projectStorage.LockProject();

        // Post-processing keeps the computed frame data and clears only scene data; the full path
        // clears data and reruns all computers.
        if (postProcessOnly)
        {
            _projectStorage.ClearSceneData();
            _offlineDataPostProcessor.RequestReset();
            _postProcessingFramesProvider.RequestStart();
        }
        else
        {
            _projectStorage.ClearAllData(true, false);
            _offlineDataComputer.RequestReset();
            _recomputationFrameProvider.RequestStart();
        }
    }

    /// <summary>
    ///     Stops the recomputation of the project. The event <see cref="RecomputationFinished" /> is raised when the process
    ///     is
    ///     finished.
    /// </summary>
    public void StopRecomputation()
    {
        // Only a running provider is interrupted; both computers are cancelled regardless, which
        // returns early when they hold no computers.
        if (_recomputationFrameProvider.IsTaskRunning)
        {
            _recomputationFrameProvider.RequestStop();
        }

        if (_postProcessingFramesProvider.IsTaskRunning)
        {
            _postProcessingFramesProvider.RequestStop();
        }

        _offlineDataComputer.RequestCancel();
        _offlineDataPostProcessor.RequestCancel();
    }

    private void TurnLightsOnIfNeeded(bool usbRelayOpen)
    {
        // An open relay means lights are not switched by this manager, and the flag is left
        // unchanged.
        if (usbRelayOpen)
        {
            return;
        }

        _projectStorage.CameraSet.ToggleAllLights(true);
        _turnLightsOff = true;
    }

    private void TurnLightsOffIfNeeded()
    {
        if (_turnLightsOff == false)
        {
            return;
        }

        _projectStorage.CameraSet.ToggleAllLights(false);
        _turnLightsOff = false;
    }

    private void FrameRecorder_Paused(object sender, EventArgs e)
    {
        TurnLightsOffIfNeeded();
        LiveTestPaused?.Invoke(this, EventArgs.Empty);
    }

    private void FrameRecorder_Finished(object sender, EventArgs e)
    {
        // Reset waits for pending computations and disposes the computers before listeners are
        // told the test is finished; a listener may then close the project and its camera set.
        _liveDataComputer.RequestReset();
        TurnLightsOffIfNeeded();
        _projectStorage.CameraSet.StopAllDueToCameraDisconnectionHandler -= StopLiveTest;
        LiveTestRunning = false;
        LiveTestFinished?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Resets only the offline computer; the post processor is reset at the next post-processing
    /// start.
    /// </summary>
    private void RecomputationFrameProvider_TaskFinished(object sender, EventArgs e)
    {
        _offlineDataComputer.RequestReset();
        RecomputationRunning = false;
        RecomputationFinished?.Invoke(this, EventArgs.Empty);
    }
}
