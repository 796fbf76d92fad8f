using System;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Workflow.Processing;

/// <summary>
///     Provides an API allowing to record frames from a camera set and store them into a <see cref="ProjectStorage" />'s <see cref="IFrameStorage" />. These frames can then be later used by
///     the <see cref="StorageDataComputer" />.
/// </summary>
internal partial class FramesRecorder : IDisposable
{
    /// <summary>
    ///     Object managing the capture of data from the digital sync box.
    /// </summary>
    private readonly IDigitalSyncBox _digitalSyncBox;

    /// <summary>
    ///     Object which is raising new camera frames.
    /// </summary>
    private readonly BatchEventPublisher<CameraMultiFrameEventArgs> _framePublisher;

    /// <summary>
    ///     Object to store new frames.
    /// </summary>
    private readonly IProjectStorage _projectStorage;

    /// <summary>
    ///     Object from which to get testing machine data.
    /// </summary>
    private readonly ITestingMachine _testingMachine;

    /// <summary>
    ///     Object which converts computer clock info to sync box timestamps.
    /// </summary>
    private readonly IndexedIncrementValueIntegrator _virtualTimeStampIntegrator = new IndexedIncrementValueIntegrator();

    /// <summary>
    /// Volatile because it is changed by resume calls and read on the publisher's event thread.
    /// </summary>
    private volatile int _batchId;
    private double? _cameraInternalTimeSecondsFirstFrameOffset;

    /// <summary>
    /// While true, the next frame defines time zero: its clock times become offsets and its frame
    /// id starts the integrator at 0.
    /// </summary>
    private volatile bool _firstFrame;

    private volatile bool _waitingForReadyTrigger;

    private double _relativeTimeSecondsFirstFrameOffset;

    /// <summary>
    ///     Initializes a new instance of the <see cref="FramesRecorder" /> class.
    /// </summary>
    public FramesRecorder(IProjectStorage projectStorage, ITestingMachine testingMachine, IDigitalSyncBox digitalSyncBox)
    {
        if (projectStorage.CameraSet == null)
        {
            throw new InvalidOperationException("Cannot use FrameRecorder for offline project.");
        }

        _projectStorage = projectStorage;
        _testingMachine = testingMachine;
        _digitalSyncBox = digitalSyncBox;
        _framePublisher = new BatchEventPublisher<CameraMultiFrameEventArgs>();
        _framePublisher.NewEvent += FramePublisher_NewFrame;
        _framePublisher.Finished += FramePublisher_Finished;
        _projectStorage.CameraSet.MultiCamera.NewFrame += _framePublisher.PublishEvent;
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="RequestInitialize"/> was called.
    /// </summary>
    public bool Initialized { get; private set; }

    /// <summary>
    ///     Indicates whether the live test current waits for being ready to be respected.
    /// </summary>
    public bool WaitingForReadyTrigger => _waitingForReadyTrigger;

    /// <inheritdoc />
    public void Dispose()
    {
        if (_projectStorage.CameraSet?.MultiCamera != null)
        {
            _projectStorage.CameraSet.MultiCamera.NewFrame -= _framePublisher.PublishEvent;
        }

        _framePublisher.Dispose();
    }

    /// <summary>
    ///     Requests the initialization of the frame recorder.
    /// </summary>
    public void RequestInitialize()
    {
        _firstFrame = true;
        _waitingForReadyTrigger = true;
        // Batch ids restart at 0 for each test, and the first batch keeps 0 because
        // ResumeAfterPause increments only after a frame was seen.
        _batchId = 0;
        var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
        _framePublisher.StartAsync(parameters.BatchSizeFrames);
        Initialized = true;
    }

    /// <summary>
    ///     Resumes the recording after a pause caused by <see cref="FramesRecorder.Paused" />.
    /// </summary>
    public void ResumeAfterPause()
    {
        if (Initialized == false)
        {
            throw new InvalidOperationException("FramesRecorder must be initialized.");
        }

        if (_firstFrame == false)
        {
            // Each resume after recorded frames starts a new batch, e.g. batches 0, 1, 2 after two
            // pauses.
            _batchId++;
        }

        _waitingForReadyTrigger = false;
        _framePublisher.ResumeAsync();
    }

    /// <summary>
    ///     Stops the recording when it is paused. The event <see cref="FramesRecorder.Finished" /> is raised when the operation is finished.
    /// </summary>
    public void RequestStop()
    {
        _framePublisher.StopAsync();
        // Initialized is cleared at once, although Finished is raised later by the publisher.
        Initialized = false;
    }

    /// <summary>
    /// Event raised whenever frame recording is paused (because a new batch has been completed).
    /// </summary>
    public event EventHandler Paused;

    /// <summary>
    /// Event raised when the frame recording is finished (because it was requested to stop)
    /// </summary>
    public event EventHandler Finished;

    /// <summary>
    /// Handles new frames.
    /// </summary>
    private void FramePublisher_NewFrame(object sender, BatchedEventArgs<CameraMultiFrameEventArgs> e)
    {
        // Frames arriving while waiting for the ready trigger are dropped, but the very first
        // frame is still recorded to fix the time origin.
        if (_waitingForReadyTrigger && _firstFrame == false)
        {
            return;
        }

        if (_firstFrame)
        {
            _relativeTimeSecondsFirstFrameOffset = e.Args.Info.ComputerClockTimeSeconds;
            _cameraInternalTimeSecondsFirstFrameOffset = e.Args.Info.CameraInternalTimeSeconds;
            _virtualTimeStampIntegrator.Init(e.Args.Info.FrameId, 0);
            _firstFrame = false;
        }

        // Convert arguments computer clock values to be relative to start
        SensorData? testingMachineData = null;
        var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
        
        // Machine data is taken at the time the frame is handled, not at capture time.
        if (systemSettings.HiddenSystemInfo.TestingMachineConnected)
        {
            testingMachineData = _testingMachine.GetLastSensorData();
        }

        SyncBoxData? syncBoxData = null;
        if (_digitalSyncBox.IsConnected)
        {
            syncBoxData = new SyncBoxData
            {
                SynchronizedTimestampSec = GetSynchronizedTimestampSec(e.Args.Info.FrameId),
                ExcitationFrequencyHz = _digitalSyncBox.LastInputSignalFreq
            };
        }

        var data = new MeasuredData(
            e.Args.Info.CloneWithOffsetTimes(_relativeTimeSecondsFirstFrameOffset,
                _cameraInternalTimeSecondsFirstFrameOffset), _batchId, testingMachineData, syncBoxData);
        _projectStorage.TryAddFrameStorageData(data, e.Args.MultiData, e.BatchFinished, false);

        // Paused is raised after the batch's last frame is stored, so listeners see the complete
        // batch.
        if (e.BatchFinished)
        {
            Paused?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The sync box's time of the frame: its sample time increments summed up to this frame id; null while the box
    /// has not yet seen every sample up to it.
    /// </summary>
    private double? GetSynchronizedTimestampSec(int frameId)
    {
        return _virtualTimeStampIntegrator.GetNextValue(frameId, _digitalSyncBox.GetNextRelativeSampleTimeSecIncrement);
    }

    /// <summary>
    /// Handles frame publisher finishing (raises <see cref="Finished"/>).
    /// </summary>
    private void FramePublisher_Finished(object sender, EventArgs e)
    {
        // Listeners are notified before circular mode reinitializes the storage for the next run.
        Finished?.Invoke(this, EventArgs.Empty);

        if (SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.RunMode == LiveTestRunMode.Circular)
        {
            _projectStorage.ReInitialize(false);
        }
    }
}
