using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Workflow.Processing;

/// <summary>
///     <see cref="IDisposable" /> class able to compute the data from a <see cref="ProjectStorage" />'s <see cref="IFrameStorage" />
///     and writeback the results to the
///     <see cref="ProjectStorage" />
///     .
/// </summary>
internal class StorageDataComputer : IDisposable
{
    /// <summary>
    ///     Delegate used to store newly computed scene data.
    /// </summary>
    /// <param name="index">The index of the frame for which the data was computed.</param>
    /// <param name="data">The computed data, might be <c>null</c> if the computation was interrupted.</param>
    /// <param name="frames">The frames on which the computation was done.</param>
    /// <param name="isLive">
    ///     Value indicating whether the data is coming from live projection. In this case, an automatisation might occur
    ///     (e.g salable tree finder).
    /// </param>
    private delegate void SetAllComputedDataDelegate(int index, IReadOnlyList<SceneComputedData> data, 
        IReadOnlyList<CountedRef<CameraFrameData>> frames, bool isLive);

    /// <summary>
    ///     Tasks used to compute and store the data.
    /// </summary>
    private readonly LimitedQueueOfOptionalTasks _computationTasks;

    /// <summary>
    ///     Object which stores the computed data.
    /// </summary>
    private readonly SetAllComputedDataDelegate _setDataDelegate;

    /// <summary>
    ///     Lock used when the delegate is being used.
    /// </summary>
    private readonly object _delegateLock = new object();

    /// <summary>
    /// Frame source: the project storage for live tests or a recomputation provider offline.
    /// </summary>
    private readonly IFramesProvider _frameProvider;
    private readonly ProjectStorage _projectStorage;
    private readonly object _taskLock = new object();
    /// <summary>
    /// When true, every frame-added event blocks until its computation and storage write are done.
    /// </summary>
    private readonly bool _waitForTaskFinish;
    private readonly IAreaTriangulator _areaTriangulator = new AreaTriangulator();
    /// <summary>
    /// Result of the last asynchronous store call; at most one call is in flight and it is ended
    /// before the next starts.
    /// </summary>
    private IAsyncResult _asyncResult;
    private bool _cancelRequested;
    /// <summary>
    /// Null until the first scheduled frame runs; the first frame only creates computers and
    /// computes nothing on them here.
    /// </summary>
    private ISceneDataComputer[] _computers;

    /// <summary>
    ///     Initializes a new instance of the <see cref="StorageDataComputer" /> class.
    /// </summary>
    public StorageDataComputer(ProjectStorage projectStorage, IFramesProvider frameProvider, bool waitForTaskFinish)
    {
        if (projectStorage == null)
        {
            throw new ArgumentNullException(nameof(projectStorage));
        }

        if (frameProvider == null)
        {
            throw new ArgumentNullException(nameof(frameProvider));
        }

        var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
        // The queue is bounded by this setting; when a task cannot be scheduled the frame data is
        // disposed instead of computed.
        _computationTasks = new LimitedQueueOfOptionalTasks(systemSettings.DebuggingParameters.MaximumComputationBufferSize);
        _projectStorage = projectStorage;
        _setDataDelegate = projectStorage.SetAllComputedData;
        _waitForTaskFinish = waitForTaskFinish;
        _frameProvider = frameProvider;
        _frameProvider.FramesAdded += FrameProvider_FramesAdded;
        _computationTasks.TaskFailedAsync += (sender, args) => ComputationFailedAsync?.Invoke(this, args);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Releasing
        _frameProvider.FramesAdded -= FrameProvider_FramesAdded;
        // Reset cancels, waits and disposes computers, so disposal blocks until in-flight work is
        // done.
        RequestReset();
    }

    /// <summary>
    ///     Event raised when a scene computer fails asynchronously (at the next main thread operation).
    /// </summary>
    public event EventHandler<FailedEventArgs> ComputationFailedAsync;

    /// <summary>
    ///     Waits until all computations through <see cref="RequestCancel" /> are finished.
    /// </summary>
    public void Wait()
    {
        // Queue tasks are awaited first because they may start a new asynchronous store; that
        // store is then ended under the lock.
        _computationTasks.Wait();

        lock (_delegateLock)
        {
            if (_asyncResult != null)
            {
                _setDataDelegate.EndInvoke(_asyncResult);
            }

            _asyncResult = null;
        }
    }

    /// <summary>
    ///     Resets the state of the object, interrupting any operation and freeing resources.
    /// </summary>
    public void RequestReset()
    {
        // With no computers and no queued task there is nothing running to cancel or wait for,
        // and only the flags are cleared. A queued first task is waited for, as it creates the
        // computers that are disposed below.
        if (_computers != null || _computationTasks.Size > 0)
        {
            RequestCancel();
            Wait();
            _computationTasks.ResetStateVariables();

            lock (_delegateLock)
            {
                _asyncResult = null;
            }
        }

        lock (_taskLock)
        {
            _computers?.Where(computer => computer != null).ForEach(computer => computer.Dispose());
            _computers = null;
            // Clearing the cancel flag lets frames be scheduled again after a reset.
            _cancelRequested = false;
        }
    }

    /// <summary>
    ///     Requests the all computations to be cancelled.
    /// </summary>
    public void RequestCancel()
    {
        // NOTE Frame dispose is called from task, because the task may need the frame.
        lock (_taskLock)
        {
            // Nothing has been created yet, so there is nothing to cancel and the flag stays
            // false.
            if (_computers == null)
            {
                return;
            }

            _cancelRequested = true;
            _computers.Where(computer => computer != null).ForEach(computer => computer.CancelAsync());
        }
    }

    /// <summary>
    ///     Event handler for the new frame event of <see cref="IFramesProvider" />.
    /// </summary>
    private void FrameProvider_FramesAdded(object sender, FramesAddedEventArgs e)
    {
        // Getting frame data
        var computationFrameData = _projectStorage.FrameStorage.GetFrameData(e.Index);

        // Null frame data means nothing is stored for this index and no task is queued.
        if (computationFrameData == null)
        {
            return;
        }

        // This lock ensures that the computation tasks are processed exactly in the same order as the indices,
        // even if frames arrive from several threads.
        lock (_taskLock)
        {
            var added = false;
            if (_cancelRequested == false)
            {
                added = _computationTasks.TryCreateAndScheduleTask(hasPreviousComputationSucceeded =>
                {
                    // After a failed task every later task skips its work but still disposes its
                    // frame data.
                    if (hasPreviousComputationSucceeded == false)
                    {
                        // Mandatory, it would produce an exception otherwise
                        computationFrameData.Dispose();
                        return;
                    }

                    try
                    {
                        // Computation
                        if (_computers == null)
                        {
                            // The first frame is used to create the computers, which is assumed to
                            // process that frame as part of creation.
                            _computers = _projectStorage.CreateSceneComputers(computationFrameData, e.Index);
                        }
                        else
                        {
                            for (var i = 0; i < _computers.Length; i++)
                            {
                                var sceneComputer = _computers[i];
                                if (sceneComputer == null)
                                {
                                    continue;
                                }

                                // Each scene gets only its own cameras' frames, picked by the
                                // camera indices stored for scene i.
                                var frames = _projectStorage.FrameStorage.GetCameraFrameIndices(i)
                                    .Select((camId) => computationFrameData[camId]).ToArray();
                                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(e.Index);
                                sceneComputer.Compute(frames, measuredData, e.BatchFinished);
                            }
                        }

                        // Auto triangulator
                        for(var i = 0; i < _computers.Length; i++)
                        {
                            var sceneComputer = _computers[i];
                            if (sceneComputer == null)
                            {
                                continue;
                            }

                            // Scene i's computer is paired with scene storage i, so the computer
                            // array and SceneStorages must keep the same order.
                            var trackedData = _projectStorage.SceneStorages[i].CameraStorages
                                .Select(item => item.ReferenceData).ToArray();
                            _areaTriangulator.UpdateTrianglesInComputedAreas(trackedData, sceneComputer.SceneComputedData.SceneData,
                                sceneComputer.SceneComputedData.ImageData.ToList());
                        }

                        // Extracting computed Data
                        var data = _computers.Select((computer) => computer == null ? null : computer.SceneComputedData).ToArray();

                        // Storing data
                        lock (_delegateLock)
                        {
                            // Waiting for the previous task to finish, to make sure the computed data are added
                            // in the appropriate order (and without computation frames being computed asynchronously).
                            // Without this check, the invokation of the delegate can fail if the previous call is still in progress
                            // (exception 'This delegate object is already being invoked asynchronously').
                            if (_asyncResult != null)
                            {
                                _setDataDelegate.EndInvoke(_asyncResult);
                            }

                            // Frame data is disposed in the completion callback, after the store
                            // has used it, not when the task returns.
                            _asyncResult = _setDataDelegate.BeginInvoke(e.Index, data, computationFrameData, e.IsLive, (o) =>
                            {
                                // Dispose data when the setting data is done
                                computationFrameData.Dispose();
                            }, null);
                        }
                    }
                    catch (Exception)
                    {
                        // On failure the frame is disposed here and the exception is rethrown so
                        // the queue reports it through TaskFailedAsync.
                        computationFrameData.Dispose();
                        throw;
                    }
                }, e.BatchFinished);
            }

            // Covers both a pending cancel and a full queue: the frame data would otherwise never
            // be disposed.
            if (added == false)
            {
                // Dispose data if not set
                computationFrameData.Dispose();
            }
        }

        if (_waitForTaskFinish)
        {
            Wait();
        }
    }
}
