/*
 * Hands the UI one consistent set of frames per heartbeat, whichever thread produced them. Live
 * camera frames, computed or post-processed frames from storage, and seeks each become a pending
 * event under _thisLock, which replaces and releases any earlier pending one. On each UI heartbeat
 * the pending event becomes the emitted event: the previous one is released, each scene storage
 * gets its cameras' frames, and ShownFrames is raised. The public getters and positions read only
 * the emitted event, and data clearing drops whichever event refers to cleared data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
    public class ShownFramesManager : SingleDisposeObject
    {
        #region Events

        public event EventHandler<ShownFramesEventArgs> ShownFrames;

        #endregion

        #region Fields

        /// <summary>
        /// Raises UiHeartBeat, the regular point at which a pending event is emitted; a bypassed
        /// seek is the only other path.
        /// </summary>
        private readonly IHeartBeatProvider _beatProvider;

        private readonly ProjectStorage _projectStorage;

        private readonly DomainTestManager _testManager;


        /// <summary>
        /// Locker object
        /// </summary>
        private readonly object _thisLock = new object();

        /// <summary>
        /// Garantees access from UI thread.
        /// </summary>
        private ShownFramesEventArgs _lastEmittedEvent = ShownFramesEventArgs.CreateNone();

        /// <summary>
        /// Other thread can access
        /// </summary>
        private ShownFramesEventArgs _lastDomainEvent;

        #endregion

        /// <summary>
        /// Subscribes to storage and heartbeat events for the manager's lifetime;
        /// DisposeManagedResources removes the same handlers.
        /// </summary>
        internal ShownFramesManager(
            ProjectStorage projectStorage,
            DomainTestManager testManager,
            IHeartBeatProvider beatProvider)
        {
            _projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
            _projectStorage.ComputedDataSet += ProjectStorage_DataSet;
            _projectStorage.PostProcessedDataSet += ProjectStorage_DataSet;
            _projectStorage.DataClearing += ProjectStorage_DataClearing;

            _testManager = testManager ?? throw new ArgumentNullException(nameof(testManager));

            _beatProvider = beatProvider ?? throw new ArgumentNullException(nameof(beatProvider));
            _beatProvider.UiHeartBeat += BeatProvider_UiHeartBeat;

            // Live frames are hooked only if a camera set exists at construction; a camera set
            // that appears later is not subscribed here.
            if (this.CameraSetOrNull != null)
            {
                this.CameraSetOrNull.MultiCamera.NewFrame += this.MultiCamera_NewFrame;
            }
        }

        #region Event handlers

        private IOpenedCameraSet CameraSetOrNull => this._projectStorage.CameraSet;

        /// <summary>
        /// Maps a frame index to the batch id of its measured data, or -1 when the storage is empty
        /// or the index is negative, so a seek to -1 yields batch -1 without reading storage.
        /// </summary>
        private int GetBatchIdOrNegative(int frameIndex)
        {
            if (_projectStorage.IsEmpty || frameIndex < 0)
            {
                return -1;
            }

            return _projectStorage.FrameStorage.GetMeasuredData(frameIndex).BatchId;
        }

        /// <summary>
        /// frames is indexed by camera id across all scenes; each scene receives only the entries
        /// named by its camera frame indices, in that order. For example, if scene 1 lists cameras
        /// [2, 3], it gets frames[2] and frames[3].
        /// </summary>
        private void UpdateDomainObjectsOnUiThread(IReadOnlyList<CountedRef<CameraFrameData>> frames)
        {
            if (frames == null)
            {
                throw new ArgumentNullException(nameof(frames));
            }

            for (int sceneIndex = 0; sceneIndex < _projectStorage.SceneStorages.Count; sceneIndex++)
            {
                // Ctor garantees the correct size, so we don't need additional checks
                CountedRef<CameraFrameData>[] camFrames = _projectStorage.FrameStorage
                    .GetCameraFrameIndices(sceneIndex)
                    .Select(camId => frames[camId])
                    .ToArray();
                _projectStorage.SceneStorages[sceneIndex].UpdateLastShownFrames(camFrames);
            }
        }

        /// <summary>
        /// Runs on the UI thread; with nothing pending it returns at once, so an unchanged picture
        /// raises no event.
        /// </summary>
        private void BeatProvider_UiHeartBeat(object sender, HeartBeatEventArgs e)
        {
            lock (this._thisLock)
            {
                if (_lastDomainEvent == null)
                {
                    return;
                }

                // The previous emitted event is released before being replaced, and the pending
                // slot is emptied so the same event is not emitted twice.
                this._lastEmittedEvent.Dispose();
                this._lastEmittedEvent = this._lastDomainEvent;
                this._lastDomainEvent = null;
            }

            // Scene updates and ShownFrames handlers run outside the lock, so producer threads are
            // not blocked while they run.
            this.UpdateDomainObjectsOnUiThread(this._lastEmittedEvent.Frames);

            this.ShownFrames?.Invoke(this, this._lastEmittedEvent);
        }

        /// <summary>
        /// Releases an unconsumed pending event before storing the new one, so frames never shown
        /// are freed; passing null just clears the slot.
        /// </summary>
        private void ReplaceLastDomainEventThreadSafe(ShownFramesEventArgs newEvent)
        {
            lock (_thisLock) // Consistency with producerconsumer
            {
                _lastDomainEvent?.Dispose();
                _lastDomainEvent = newEvent;
            }
        }

        private void MultiCamera_NewFrame(object sender, CameraMultiFrameEventArgs e)
        {
            lock (_thisLock)
            {
                // Live preview frames are ignored while a test or recomputation writes stored
                // frames, so that stored data is not overwritten on screen, and once disposal has
                // begun: a frame already on its way may come after the project closed its cameras.
                if (IsDisposed || _testManager.LiveTestRunning || _testManager.RecomputationRunning || !this.CameraSetOrNull!.IsRunning)
                {
                    return;
                }

                // A pending seek wins over live frames: it must last until the next heartbeat
                // emits it, or the seek would never be shown.
                if (this._lastDomainEvent != null && this._lastDomainEvent.EventType == ShownFramesEventType.SeekPerformed)
                {
                    // Seek has been performed 
                    return;
                }

                // Frame index and batch id come from the emitted event, so live frames keep the
                // position already on screen; these getters take _thisLock again, which the same
                // thread may do.
                ShownFramesEventArgs shownEvent = ShownFramesEventArgs.CreateCameraEvent(
                    this.FrameIndexOrNegative,
                    this.BatchIdOrNegative,
                    e.MultiData);
                this.ReplaceLastDomainEventThreadSafe(shownEvent);
            }
        }

        /// <summary>
        /// Shared handler for computed and post-processed data: the frame at e.Index becomes
        /// pending with its batch id, replacing any live or seek event not yet emitted.
        /// </summary>
        private void ProjectStorage_DataSet(object sender, FramesEventArgs e)
        {
            ShownFramesEventArgs dataSetEvent = ShownFramesEventArgs.CreateDataEvent(
                e.Index,
                GetBatchIdOrNegative(e.Index),
                e.Frames);

            this.ReplaceLastDomainEventThreadSafe(dataSetEvent);
        }

        /// <summary>
        /// e.FramesClearedToo tells each event whether its data is now stale; a stale emitted event
        /// becomes the None event, and a stale pending event is dropped without being shown.
        /// </summary>
        private void ProjectStorage_DataClearing(object sender, DataClearingEventArgs e)
        {
            lock (this._thisLock)
            {
                if (this._lastEmittedEvent.IsInvalidAfterDataClear(e.FramesClearedToo))
                {
                    this._lastEmittedEvent.Dispose();
                    this._lastEmittedEvent = ShownFramesEventArgs.CreateNone();
                }

                if (this._lastDomainEvent != null && this._lastDomainEvent.IsInvalidAfterDataClear(e.FramesClearedToo))
                {
                    this.ReplaceLastDomainEventThreadSafe(null);
                }
            }
        }

        #endregion

        #region Overrides of SingleDisposeObject

        /// <summary>
        /// Handlers are removed before the events are released, so producers stop storing new
        /// pending events; the camera set is checked again because it may be null by now.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            _beatProvider.UiHeartBeat -= BeatProvider_UiHeartBeat;

            _projectStorage.ComputedDataSet -= ProjectStorage_DataSet;
            _projectStorage.PostProcessedDataSet -= ProjectStorage_DataSet;
            _projectStorage.DataClearing -= ProjectStorage_DataClearing;

            if (this.CameraSetOrNull != null)
            {
                this.CameraSetOrNull.MultiCamera.NewFrame -= this.MultiCamera_NewFrame;
            }

            lock (this._thisLock)
            {
                this.ReplaceLastDomainEventThreadSafe(null);
                this._lastEmittedEvent.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Maps scene and camera storage indices to a camera id through the frame storage, then
        /// takes that camera's frame from the emitted event; returns null while the None event is
        /// emitted. The caller disposes the result, as GetShownFrameResolution does.
        /// </summary>
        public CountedRef<CameraFrameData> GetShownFrame(int sceneIndex, int camStorageIndex)
        {
            if (sceneIndex < 0 || sceneIndex >= this._projectStorage.SceneStorages.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(sceneIndex));
            }

            if (camStorageIndex < 0 || camStorageIndex >= this._projectStorage.SceneStorages[sceneIndex].CameraStorages.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(camStorageIndex));
            }

            int camId = this._projectStorage.FrameStorage.GetCameraFrameIndices(sceneIndex)[camStorageIndex];
            lock (this._thisLock)
            {
                return this._lastEmittedEvent.EventType != ShownFramesEventType.None
                    ? this._lastEmittedEvent.Frames[camId].CopyOrNull()
                    : null;
            }
        }

        /// <summary>
        /// Returns one entry per camera of the scene, in camera-index order; while nothing is
        /// emitted every entry is null, so the list length still matches the scene's cameras.
        /// </summary>
        public DisposableIList<CountedRef<CameraFrameData>> GetShownFrames(int sceneIndex)
        {
            if (sceneIndex < 0 || sceneIndex >= this._projectStorage.SceneStorages.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(sceneIndex));
            }

            IReadOnlyList<int> camIndices = this._projectStorage.FrameStorage.GetCameraFrameIndices(sceneIndex);
            lock (this._thisLock)
            {
                return this._lastEmittedEvent.EventType != ShownFramesEventType.None
                    ? camIndices.Select(id => this._lastEmittedEvent.Frames[id].CopyOrNull()).ToList().AsDisposable()
                    : camIndices.Select(id => (CountedRef<CameraFrameData>)null).ToList().AsDisposable();
            }
        }

        /// <summary>
        /// Position of the emitted frames, not of a pending event, so a seek shows up here only
        /// once the heartbeat emits it.
        /// </summary>
        public int FrameIndexOrNegative
        {
            get
            {
                lock (this._thisLock)
                {
                    return this._lastEmittedEvent.FrameIndexOrNegative;
                }
            }
        }

        public int BatchIdOrNegative
        {
            get
            {
                lock (this._thisLock)
                {
                    return this._lastEmittedEvent.BatchIdOrNegative;
                }
            }
        }

        /// <summary>
        /// Loads the stored frames for frameIndex into a seek event and emits it either at once or
        /// at the next heartbeat.
        /// </summary>
        public void SeekToFrame(int frameIndex, bool bypassHeartbeat)
        {
            // Only the emitted frame is compared; a pending event is not checked.
            if (FrameIndexOrNegative == frameIndex)
            {
                // Already seek
                return;
            }

            ShownFramesEventArgs seekEvent = null;
            // The frame data is read inside using, so this method releases its own handle once the
            // seek event has been built.
            if (!this._projectStorage.IsEmpty)
            {
                using (var frames = this._projectStorage.FrameStorage.GetFrameData(frameIndex))
                {
                    if (frames != null)
                    {
                        seekEvent = ShownFramesEventArgs.CreateSeekEvent(
                            frameIndex,
                            this.GetBatchIdOrNegative(frameIndex),
                            frames);
                    }
                }
            }

            // Reached when the storage is empty or holds no data for frameIndex; the seek event is
            // then built from the camera count alone.
            seekEvent ??= ShownFramesEventArgs.CreateSeekEvent(
                frameIndex,
                this.GetBatchIdOrNegative(frameIndex),
                _projectStorage.FrameStorage.NumberOfCameras);

            // With bypass, the seek is emitted at once on the calling thread, as the heartbeat emits it (the
            // scenes get its frames first), and any pending event is discarded, so it cannot override the seek
            // at the next heartbeat.
            if (bypassHeartbeat)
            {
                lock (this._thisLock)
                {
                    this.ReplaceLastDomainEventThreadSafe(null);
                    this._lastEmittedEvent.Dispose();
                    this._lastEmittedEvent = seekEvent;
                }

                this.UpdateDomainObjectsOnUiThread(seekEvent.Frames);
                this.ShownFrames?.Invoke(this, seekEvent);
                return;
            }

            // Without bypass the seek becomes pending, replacing any earlier pending event, and
            // live frames cannot overwrite it before the heartbeat.
            ReplaceLastDomainEventThreadSafe(seekEvent);
        }

        public void SeekToReference(bool bypassHeartbeat)
        {
            this.SeekToFrame(this._projectStorage.ReferenceFrameIndexOrNegative, bypassHeartbeat);
        }

        /// <summary>
        /// Steps from the emitted frame by offset, e.g. from frame 4 with offset -1 to frame 3;
        /// with 10 stored frames, frame 9 plus 1 gives 10, which is out of range and ignored.
        /// Nothing moves while a live test or recomputation runs.
        /// </summary>
        public void AdvanceFrameIfPossible(int offset)
        {
            if (this._testManager.LiveTestRunning || this._testManager.RecomputationRunning)
            {
                return;
            }

            int newFrameIndex = this.FrameIndexOrNegative + offset;
            if (newFrameIndex < 0 || newFrameIndex >= _projectStorage.FrameStorage.Count)
            {
                return;
            }

            this.SeekToFrame(newFrameIndex, false);
        }

        /// <summary>
        /// Returns an empty Size, 0 by 0, when no frame is shown for that camera; the frame
        /// reference is disposed once its size is read.
        /// </summary>
        public Size GetShownFrameResolution(int sceneIndex, int cameraStorageIndex)
        {
            var res = new Size();
            using (var CountedFrame = this.GetShownFrame(sceneIndex, cameraStorageIndex))
            {
                if (CountedFrame != null)
                {
                    res.Width = CountedFrame.Value.Width;
                    res.Height = CountedFrame.Value.Height;
                }
            }
            return res;
        }
    }
}
