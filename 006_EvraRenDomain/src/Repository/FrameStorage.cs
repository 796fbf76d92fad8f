using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DigitalImageCorrelation.IO;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Repository
{
    [DataContract]
    public sealed class FrameStorage : IFrameStorage, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [DataMember(Name = "Data")]
        private readonly List<FrameStorageData> _data;

        [DataMember(Name = "DeviceCameraInfos")]
        private readonly DeviceCameraInfo[][] _deviceCameraInfos;

        [DataMember(Name = "StorageIdMapping")]
        private readonly int[][] _storageIdMapping;

        private CountedRef<CameraFrameData>[] _cachedFrameData;

        [DataMember(Name = "DroppedFrames", EmitDefaultValue = false)]
        private int _droppedFrames;

        private ProjectFilePaths _filePaths;
        private LimitedQueueOfOptionalTasks _imageSavingTasks;
        private object _cacheLock = new object();
        private object _dataLock = new object();
        private int _indexOfCachedFrameData = -1;

        private FrameStorage(ProjectFilePaths filePaths, int[][] storageIdMapping)
        {
            // Every constructor path and deserialization needs the mapping, because scene lookups
            // index into it.
            _storageIdMapping = storageIdMapping ?? throw new ArgumentNullException(nameof(storageIdMapping));
            ChangeFilePaths(filePaths);
            InitializeImageSavingTaks();
        }

        public FrameStorage(CameraLibrary cameraLibrary, SceneSetup cameraSetup, ProjectFilePaths filePaths)
            : this(filePaths, cameraSetup.GroupIdMapping)
        {
            if (cameraLibrary == null)
            {
                throw new ArgumentNullException(nameof(cameraLibrary));
            }

            _data = new List<FrameStorageData>();
            _deviceCameraInfos = cameraSetup.ExtractCameraInfos();
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            int bufferSize = systemSettings.CameraParameters.CameraFrameInputBufferSize;
            CameraSet = OpenedCameraSet.CreateForSpecifiedCameras(cameraLibrary, _deviceCameraInfos, bufferSize, false);
            CameraSet.SetComputerTimestampCorrectionEnabled(systemSettings.CameraParameters.SystemTimestampCorrectionEnabled);
            // The handler keeps the cameras' timestamp correction in step with later settings
            // changes.
            systemSettings.PropertyChanged += new TypeSafePropertyChangedEventHandler<SystemSettingPropertyName>(SystemSettings_PropertyChanged);
            NumberOfCameras = CameraSet.MultiCamera.CameraCount;
        }

        public FrameStorage(FrameStorageData[] data, int[][] storageIdMapping, ProjectFilePaths filePaths)
            : this(filePaths, storageIdMapping)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (data.Length == 0)
            {
                throw new ArgumentException("No data imported!", nameof(data));
            }

            _data = new List<FrameStorageData>(data);
            // The camera count comes from the first moment's frame paths.
            NumberOfCameras = data[0].FramePaths.Count;
            DiscardWrongCameraTimes();
        }

        public IOpenedCameraSet CameraSet { get; private set; }

        [DataMember]
        public int NumberOfCameras { get; private set; }

        public int Count
        {
            get
            {
                lock (_dataLock)
                {
                    return _data.Count;
                }
            }
        }

        public int BatchCount
        {
            get
            {
                lock (_dataLock)
                {
                    if (_data.Count == 0)
                    {
                        return 0;
                    }
                    // Batch ids are assumed to grow along the list, so the last moment gives the
                    // count.
                    return _data.Last().MeasuredData.BatchId + 1;
                }
            }
        }

        public bool IsEmpty => Count == 0;

        public bool IsBufferEmpty => _imageSavingTasks.Size == 0;

        public event EventHandler<FailedEventArgs> FramesSavingFailedAsync;

        public event EventHandler<IdentifiedProgressEventArgs> SavingProgressChanged;

        public void Dispose()
        {
            // Disposing while images are still queued would release frames the saving tasks still
            // use.
            if (_imageSavingTasks.Size > 0)
            {
                throw new InvalidOperationException("Cannot dispose FrameStorage that is still saving images.");
            }
            RemoveCameraSetIfAny();
            RemoveCachedFrameDataIfAny();
        }

        public DisposableIList<CountedRef<CameraFrameData>> GetFrameData(int momentIndex)
        {
            lock (_cacheLock)
            {
                if (momentIndex < 0 || momentIndex >= _data.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(momentIndex));
                }

                if (momentIndex == _indexOfCachedFrameData)
                {
                    // Copies are returned so that disposing the caller's list does not release the
                    // cached references.
                    return _cachedFrameData.CopyOrNull().AsDisposableOrNull();
                }

                // A moment whose images were dropped has no paths, so the cache is cleared. It is
                // still marked as this moment, and null is returned.
                IReadOnlyList<string> fullFramePaths = GetFullFramePaths(momentIndex);
                if (fullFramePaths != null)
                {
                    LoadFrameDataToCache(fullFramePaths);
                }
                else
                {
                    RemoveCachedFrameDataIfAny();
                }

                _indexOfCachedFrameData = momentIndex;
                return _cachedFrameData.CopyOrNull().AsDisposableOrNull();
            }
        }

        public DisposableIList<CountedRef<CameraFrameData>> GetFrameData(int momentIndex, int sceneIndex)
        {
            if (sceneIndex < 0 || sceneIndex >= _storageIdMapping.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(sceneIndex));
            }

            // The intermediate list is disposed on return. The selected entries are copied first,
            // so they outlive it.
            using (DisposableIList<CountedRef<CameraFrameData>> frames = GetFrameData(momentIndex))
            {
                // Each scene lists storage indices into the moment's frames, in that scene's
                // camera order.
                return frames == null
                    ? null
                    : _storageIdMapping[sceneIndex].Select(frameId => frames[frameId].CopyOrNull()).ToArray().AsDisposable();
            }
        }

        public IReadOnlyList<int> GetCameraFrameIndices(int sceneIndex)
        {
            return _storageIdMapping[sceneIndex];
        }

        public int[] GetRefCameraIndices()
        {
            // The first storage index of each scene is taken as its reference camera. Scenes that
            // share one are reported once.
            return _storageIdMapping.Select(item => item[0]).Distinct().ToArray();
        }

        public MeasuredData GetMeasuredData(int momentIndex)
        {
            lock (_dataLock)
            {
                if (momentIndex < 0 || momentIndex >= _data.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(momentIndex));
                }
                return _data[momentIndex].MeasuredData;
            }
        }

        public IReadOnlyList<string> GetFullFramePaths(int momentIndex)
        {
            lock (_dataLock)
            {
                if (momentIndex < 0 || momentIndex >= _data.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(momentIndex));
                }

                // Relative paths are resolved against the current project directory. Rooted paths,
                // such as frames in a remote folder, are returned as they are.
                return _data[momentIndex].FramePaths?
                    .Select(item => Path.IsPathRooted(item) ? item : Path.Combine(_filePaths.ProjectDirPath, item))
                    .ToArray();
            }
        }

        public IReadOnlyList<IReadOnlyList<string>> GetAllFullFramePaths()
        {
            var allPaths = new List<IReadOnlyList<string>>();
            for (int i = 0; i < Count; i++)
            {
                allPaths.Add(GetFullFramePaths(i));
            }
            return allPaths;
        }

        public bool CameraFrameFilesExist(int momentIndex)
        {
            IReadOnlyList<string> fullFramePaths = GetFullFramePaths(momentIndex);
            return fullFramePaths != null && fullFramePaths.All(File.Exists);
        }

        public int GetNumberOfDroppedFrames()
        {
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // While the dropped counter is nonzero, or dropped moments are not kept, the counter
            // is the answer. Otherwise dropped moments are the stored ones with null paths.
            if (_droppedFrames > 0 || !systemSettings.DebuggingParameters.StoreDroppedCameraFramesInStorage)
            {
                return _droppedFrames;
            }

            lock (_dataLock)
            {
                return _data.Count(item => item.FramePaths == null);
            }
        }

        public DeviceCameraInfo GetCameraInfo(int sceneIndex, int cameraIndex)
        {
            if (_deviceCameraInfos == null)
            {
                return null;
            }
            if (sceneIndex >= 0 && sceneIndex < _deviceCameraInfos.Length &&
                cameraIndex >= 0 && cameraIndex < _deviceCameraInfos[sceneIndex].Length)
            {
                return _deviceCameraInfos[sceneIndex][cameraIndex];
            }
            return null;
        }

        public void CopyImageFilesIntoProjectDir(IReadOnlyList<IReadOnlyList<string>> imagesPaths)
        {
            if (imagesPaths == null)
            {
                throw new ArgumentNullException();
            }
            if (imagesPaths.Count != Count)
            {
                throw new ArgumentException("Count of copied images must equal to number of recorded moments.");
            }
            if (imagesPaths.Count == 0)
            {
                return;
            }
            if (imagesPaths.Any(p => p == null))
            {
                throw new ArgumentException("Any image paths cannot be null.");
            }
            if (imagesPaths[0].Count != NumberOfCameras)
            {
                throw new ArgumentException("Camera count must match.");
            }

            lock (_dataLock)
            {
                int processedCount = 0;
                // Moments without frame paths are skipped in the loop, so they are left out of the
                // total. If the total is zero, no inner iteration runs and no division happens.
                int totalCount = _data.Where(item => item.FramePaths != null).Sum(item => item.FramePaths.Count);
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                for (int i = 0; i < _data.Count; i++)
                {
                    FrameStorageData frameStorageData = _data[i];
                    if (frameStorageData.FramePaths == null)
                    {
                        continue;
                    }

                    IReadOnlyList<string> sourcePaths = imagesPaths[i];
                    string[] relativePaths = new string[sourcePaths.Count];
                    for (int cameraIndex = 0; cameraIndex < sourcePaths.Count; cameraIndex++)
                    {
                        processedCount++;
                        string sourcePath = sourcePaths[cameraIndex];
                        string targetPath = _filePaths.GetFrameFilePath(cameraIndex, i);
                        // The target keeps the source's extension, so a copied file keeps its
                        // original format.
                        targetPath = Path.ChangeExtension(targetPath, Path.GetExtension(sourcePath));

                        // Copying a file onto itself is skipped. File.Copy does not overwrite, so
                        // an existing target makes the copy fail and only gets logged. The
                        // relative path is still recorded either way.
                        if (File.Exists(sourcePath) && sourcePath != targetPath)
                        {
                            try
                            {
                                File.Copy(sourcePath, targetPath);
                            }
                            catch (Exception ec)
                            {
                                Log.Error("Copy operation failed!", ec);
                            }
                        }

                        // This uses the same relative-path rule as saving: the target is built
                        // from _filePaths, so it always lies under the project directory.
                        relativePaths[cameraIndex] = targetPath.Substring(_filePaths.ProjectDirPath.TrimEnd('\\').Length + 1);
                        // This is a percentage of the files handled so far; 3 of 12 files gives
                        // 25.
                        double progress = (double)(processedCount * 100) / totalCount;
                        int remainingSeconds = stopwatch.GetRemainingTimeSeconds(progress);
                        SavingProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs((int)progress, remainingSeconds));
                    }

                    _data[i] = new FrameStorageData(frameStorageData.MeasuredData, relativePaths);
                }
            }
        }

        public void CopyImageFilesIntoRemoteDir(string remoteDirPath, string futureProjectDirPath, string conversionExtension)
        {
            if (!Directory.Exists(remoteDirPath))
            {
                Directory.CreateDirectory(remoteDirPath);
            }

            // Only multi-camera projects get one "cam" subfolder per camera. A single camera
            // writes straight into the remote folder.
            if (NumberOfCameras > 1)
            {
                for (int cameraIndex = 0; cameraIndex < NumberOfCameras; cameraIndex++)
                {
                    string cameraDirPath = Path.Combine(remoteDirPath, "cam" + cameraIndex);
                    if (!Directory.Exists(cameraDirPath))
                    {
                        Directory.CreateDirectory(cameraDirPath);
                    }
                }
            }

            lock (_dataLock)
            {
                int processedCount = 0;
                int totalCount = _data.Where(item => item.FramePaths != null).Sum(item => item.FramePaths.Count);
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                for (int i = 0; i < _data.Count; i++)
                {
                    FrameStorageData frameStorageData = _data[i];
                    if (frameStorageData.FramePaths == null)
                    {
                        continue;
                    }

                    // This takes _dataLock again while it is already held. Monitor locks are
                    // reentrant on the same thread.
                    IReadOnlyList<string> fullFramePaths = GetFullFramePaths(i);
                    if (fullFramePaths == null)
                    {
                        throw new ArgumentException("Path to the frame files could not be found - missing form project file.");
                    }

                    string[] newPaths = new string[fullFramePaths.Count];
                    for (int cameraIndex = 0; cameraIndex < fullFramePaths.Count; cameraIndex++)
                    {
                        processedCount++;
                        string sourcePath = fullFramePaths[cameraIndex];
                        string targetDirPath = NumberOfCameras > 1
                            ? Path.Combine(remoteDirPath, "cam" + cameraIndex)
                            : remoteDirPath;
                        string targetPath = Path.Combine(targetDirPath, Path.GetFileName(sourcePath));
                        // With a conversion extension, images are reloaded as grayscale and
                        // re-saved in the format of that extension.
                        if (!string.IsNullOrEmpty(conversionExtension))
                        {
                            targetPath = Path.ChangeExtension(targetPath, conversionExtension);
                        }

                        // Existing target files are never overwritten, whether copying or
                        // converting. The new path is still stored for them.
                        if (File.Exists(sourcePath) && !File.Exists(targetPath))
                        {
                            if (string.IsNullOrEmpty(conversionExtension))
                            {
                                try
                                {
                                    File.Copy(sourcePath, targetPath);
                                }
                                catch (Exception ec)
                                {
                                    Log.Error("Copy operation failed!", ec);
                                }
                            }
                            else
                            {
                                try
                                {
                                    Matrix<byte> image = ImageLoader.LoadGrayImage(sourcePath, null);
                                    ImageLoader.SaveGrayImage(targetPath, image);
                                }
                                catch (Exception ec)
                                {
                                    Log.Error("Conversion failed!", ec);
                                }
                            }
                        }

                        // Paths inside the future project directory are stored relative to it.
                        // Others stay absolute, which GetFullFramePaths returns unchanged because
                        // they are rooted.
                        newPaths[cameraIndex] = targetPath.StartsWith(futureProjectDirPath)
                            ? targetPath.Substring(futureProjectDirPath.TrimEnd('\\').Length + 1)
                            : targetPath;
                        double progress = (double)(processedCount * 100) / totalCount;
                        int remainingSeconds = stopwatch.GetRemainingTimeSeconds(progress);
                        SavingProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs((int)progress, remainingSeconds));
                    }

                    _data[i] = new FrameStorageData(frameStorageData.MeasuredData, newPaths);
                }
            }
        }

        public void ClearAllBatchIds()
        {
            lock (_dataLock)
            {
                _data.ForEach(item => item.MeasuredData.ClearBatchId());
            }
        }

        public void WaitForBufferToEmpty()
        {
            int initialSize = _imageSavingTasks.Size;
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            while (_imageSavingTasks.Size > 0)
            {
                _imageSavingTasks.WaitOne();
                // The loop is entered only when initialSize is positive, so the division is
                // defined. With 8 queued and 2 left, the progress is 75.
                double progress = (double)((initialSize - _imageSavingTasks.Size) * 100) / initialSize;
                int remainingSeconds = stopwatch.GetRemainingTimeSeconds(progress);
                SavingProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs((int)progress, remainingSeconds));
            }
        }

        public bool TryAddFrameData(MeasuredData measuredData, CountedRef<CameraFrameData>[] cameraFrameData, bool forceSaving)
        {
            if (measuredData == null)
            {
                throw new ArgumentNullException(nameof(measuredData));
            }
            if (cameraFrameData == null)
            {
                throw new ArgumentNullException(nameof(cameraFrameData));
            }
            if (cameraFrameData.Length != NumberOfCameras)
            {
                throw new ArgumentOutOfRangeException(nameof(cameraFrameData));
            }

            LiveTestParameters liveTestParameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            bool keepsOnlyLastFrame = liveTestParameters.RunMode == LiveTestRunMode.KeepFirstAndLastFrame;

            lock (_cacheLock)
            {
                RemoveCachedFrameDataIfAny();
                _cachedFrameData = cameraFrameData.Copy();
                // Once two moments are stored, in keep-first-and-last mode an unforced moment
                // replaces slot 1 instead of being appended, so the cache index points at the last
                // existing slot rather than the next one. With three moments stored, the index
                // becomes 2 instead of 3.
                _indexOfCachedFrameData = _data.Count <= 1 || !keepsOnlyLastFrame || forceSaving ? _data.Count : _data.Count - 1;
            }

            string[] framePaths = null;
            // Frames are saved only on every SavingIntervalFrames-th moment, counted by the
            // moments stored so far. With an interval of 5, moments 0, 5, 10 and so on get images.
            // A forced save always stores images.
            if ((liveTestParameters.FramesSaved && _data.Count % liveTestParameters.SavingIntervalFrames == 0) || forceSaving)
            {
                // The frame id used for the file names is the same index the cache uses. An
                // overwritten moment in keep-first-and-last mode therefore writes to the same file
                // names as the moment it replaces.
                framePaths = SaveFrameDataAsync(cameraFrameData, _indexOfCachedFrameData);
                SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
                // A null result means the saving queue refused the task. The moment is then
                // dropped and counted, unless the debugging setting keeps it with null frame
                // paths.
                if (framePaths == null && !systemSettings.DebuggingParameters.StoreDroppedCameraFramesInStorage)
                {
                    _droppedFrames++;
                    return false;
                }
                // A forced save blocks until the queued saves finish, so its files exist when this
                // method returns.
                if (forceSaving)
                {
                    _imageSavingTasks.Wait();
                }
            }

            var frameStorageData = new FrameStorageData(measuredData, framePaths);
            lock (_dataLock)
            {
                // The first two moments are always appended. After that, keep-first-and-last mode
                // overwrites only index 1, so index 0 stays the first frame.
                if (_data.Count <= 1 || !keepsOnlyLastFrame || forceSaving)
                {
                    _data.Add(frameStorageData);
                }
                else
                {
                    _data[1] = frameStorageData;
                }
            }
            return true;
        }

        public void ReInitialize()
        {
            _droppedFrames = 0;
            lock (_dataLock)
            {
                _data.Clear();
            }
            RemoveCachedFrameDataIfAny();
            _indexOfCachedFrameData = -1;

            // Each camera folder is emptied, or created if missing, so new recordings start with
            // no leftover images.
            for (int cameraIndex = 0; cameraIndex < NumberOfCameras; cameraIndex++)
            {
                string cameraDataDirPath = _filePaths.GetCameraDataDirPath(cameraIndex);
                if (Directory.Exists(cameraDataDirPath))
                {
                    FileManager.DeleteFolderContent(cameraDataDirPath);
                }
                else
                {
                    Directory.CreateDirectory(cameraDataDirPath);
                }
            }

            _imageSavingTasks.ResetStateVariables();
        }

        public void Reduce(IList<int> keptFrameIndices, bool deleteFrames)
        {
            _droppedFrames = 0;
            lock (_dataLock)
            {
                if (deleteFrames)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        if (keptFrameIndices.Contains(i) || _data[i].FramePaths == null)
                        {
                            continue;
                        }

                        foreach (string framePath in _data[i].FramePaths)
                        {
                            if (!Path.IsPathRooted(framePath))
                            {
                                FileManager.DeleteFile(Path.Combine(_filePaths.ProjectDirPath, framePath));
                            }
                        }
                    }
                }
                // Files are deleted before the list is reduced, because keptFrameIndices refer to
                // positions before reduction. Rooted paths point outside the project and are never
                // deleted.
                _data.Reduce(keptFrameIndices);
            }
            // Positions shift after reduction, so the cached moment index is no longer valid.
            RemoveCachedFrameDataIfAny();
            _indexOfCachedFrameData = -1;
            _imageSavingTasks.ResetStateVariables();
        }

        /// <summary>
        /// The handler is moved from the old paths object to the new one, so only the current
        /// project's renames update the stored paths.
        /// </summary>
        internal void ChangeFilePaths(ProjectFilePaths filePaths)
        {
            if (_filePaths != null)
            {
                _filePaths.ProjectRenamed -= FilePaths_ProjectRenamed;
            }
            _filePaths = filePaths;
            if (_filePaths != null)
            {
                _filePaths.ProjectRenamed += FilePaths_ProjectRenamed;
            }
        }

        internal void TryToCreateCameraSet(CameraLibrary cameraLibrary)
        {
            if (cameraLibrary == null)
            {
                throw new ArgumentNullException(nameof(cameraLibrary));
            }
            if (CameraSet != null)
            {
                throw new InvalidOperationException("CameraSet is already initialized!");
            }
            // A storage loaded without camera infos has no cameras to open.
            if (_deviceCameraInfos == null)
            {
                return;
            }

            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            int bufferSize = systemSettings.CameraParameters.CameraFrameInputBufferSize;
            try
            {
                CameraSet = OpenedCameraSet.CreateForSpecifiedCameras(cameraLibrary, _deviceCameraInfos, bufferSize, false);
                CameraSet.SetComputerTimestampCorrectionEnabled(systemSettings.CameraParameters.SystemTimestampCorrectionEnabled);
            }
            catch (Exception ex)
            {
                // A project that already holds moments opens without cameras, and the failure is
                // only logged. An empty storage rethrows, because it cannot record anything.
                if (Count > 0)
                {
                    Log.Warn(ex.Message);
                }
                else
                {
                    throw;
                }
            }
            // The handler is attached even when camera creation failed. It checks CameraSet for
            // null before using it.
            systemSettings.PropertyChanged += new TypeSafePropertyChangedEventHandler<SystemSettingPropertyName>(SystemSettings_PropertyChanged);
        }

        internal void ValidateDeviceCameraInfos()
        {
            if (CameraSet == null)
            {
                throw new InvalidOperationException("CameraSet is not initialized!");
            }
            CameraSet.ValidateCameraParameters(_deviceCameraInfos);
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (_data == null)
            {
                throw new NullReferenceException("_data");
            }
            if (_storageIdMapping == null)
            {
                throw new NullReferenceException("_storageIdMapping");
            }

            _indexOfCachedFrameData = -1;
            // Data-contract deserialization runs no constructors or field initializers. The locks,
            // cache index and saving queue must therefore be rebuilt here.
            _cacheLock = new object();
            _dataLock = new object();
            DiscardWrongCameraTimes();
            InitializeImageSavingTaks();
        }

        private void DiscardWrongCameraTimes()
        {
            lock (_dataLock)
            {
                FrameStorageData[] dataWithCameraTime = _data
                    .Where(item => item.MeasuredData.FrameInfo.CameraInternalTimeSeconds.HasValue)
                    .ToArray();

                // Camera times are discarded only when every stored one is zero or equal to the
                // computer clock time. In that case they carry no separate camera information.
                if (dataWithCameraTime.All(item =>
                        Math.Abs(item.MeasuredData.FrameInfo.CameraInternalTimeSeconds.Value) < double.Epsilon ||
                        Math.Abs(item.MeasuredData.FrameInfo.CameraInternalTimeSeconds.Value - item.MeasuredData.FrameInfo.ComputerClockTimeSeconds) < double.Epsilon))
                {
                    dataWithCameraTime.ForEach(item => item.MeasuredData.DiscardCameraTime());
                }
            }
        }

        private void InitializeImageSavingTaks()
        {
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            _imageSavingTasks = new LimitedQueueOfOptionalTasks(systemSettings.DebuggingParameters.MaximumSavingBufferSize);
            _imageSavingTasks.TaskFailedAsync += (sender, args) => FramesSavingFailedAsync?.Invoke(sender, args);
        }

        private void LoadFrameDataToCache(IReadOnlyList<string> fullFramePaths)
        {
            // The sizes of the previously cached frames are passed to Load as hints per camera.
            // When nothing is cached, every hint is null.
            Size?[] frameSizes = _cachedFrameData?.Select(cached => cached?.Value.Size).ToArray()
                                 ?? new Size?[NumberOfCameras];

            RemoveCachedFrameDataIfAny();
            _cachedFrameData = new CountedRef<CameraFrameData>[NumberOfCameras];
            for (int cameraIndex = 0; cameraIndex < NumberOfCameras; cameraIndex++)
            {
                CameraFrameData frameData = CameraFrameData.Load(fullFramePaths[cameraIndex], frameSizes[cameraIndex], true);
                _cachedFrameData[cameraIndex] = frameData == null ? null : new CountedRef<CameraFrameData>(frameData);
            }
        }

        private string[] SaveFrameDataAsync(CountedRef<CameraFrameData>[] cameraFrameData, int frameId)
        {
            string[] absolutePaths = new string[cameraFrameData.Length];
            for (int i = 0; i < cameraFrameData.Length; i++)
            {
                absolutePaths[i] = _filePaths.GetFrameFilePath(i, frameId);
            }

            // The task gets its own reference copies and disposes them in finally. The caller
            // keeps ownership of the references it passed in.
            CountedRef<CameraFrameData>[] frameDataToSave = cameraFrameData.Copy();
            bool scheduled = _imageSavingTasks.TryCreateAndScheduleTask(() =>
            {
                try
                {
                    for (int i = 0; i < frameDataToSave.Length; i++)
                    {
                        if (frameDataToSave[i] != null)
                        {
                            frameDataToSave[i].Value.SaveImageData(absolutePaths[i]);
                        }
                    }
                }
                finally
                {
                    foreach (CountedRef<CameraFrameData> frameData in frameDataToSave)
                    {
                        frameData?.Dispose();
                    }
                }
            }, false);

            if (scheduled)
            {
                string[] relativePaths = new string[cameraFrameData.Length];
                for (int i = 0; i < cameraFrameData.Length; i++)
                {
                    // This relies on the frame file path lying under ProjectDirPath. Trimming a
                    // trailing backslash and skipping one more character removes the separator.
                    // For example, "C:\p\" becomes "C:\p" (length 4), and 4 + 1 cuts
                    // "C:\p\data\f.png" down to "data\f.png".
                    relativePaths[i] = absolutePaths[i].Substring(_filePaths.ProjectDirPath.TrimEnd('\\').Length + 1);
                }
                return relativePaths;
            }

            // The task was never scheduled, so its finally block will not run. The copied
            // references must be released here.
            foreach (CountedRef<CameraFrameData> frameData in frameDataToSave)
            {
                frameData?.Dispose();
            }
            return null;
        }

        private void RemoveCachedFrameDataIfAny()
        {
            if (_cachedFrameData == null)
            {
                return;
            }

            for (int i = 0; i < _cachedFrameData.Length; i++)
            {
                if (_cachedFrameData[i] != null)
                {
                    _cachedFrameData[i].Dispose();
                    _cachedFrameData[i] = null;
                }
            }
            _cachedFrameData = null;
        }

        private void RemoveCameraSetIfAny()
        {
            if (CameraSet != null)
            {
                CameraSet.Dispose();
                CameraSet = null;
            }
        }

        private void FilePaths_ProjectRenamed(object sender, ProjectRenamedEventArgs e)
        {
            // Stored paths are relative, starting with the data folder name, so only that prefix
            // needs changing on a rename.
            string oldDataDirName = ProjectFilePaths.GetProjectDataDirName(e.OldProjectFileName);
            lock (_dataLock)
            {
                for (int i = 0; i < _data.Count; i++)
                {
                    FrameStorageData frameStorageData = _data[i];
                    if (frameStorageData.FramePaths == null)
                    {
                        continue;
                    }

                    string[] renamedPaths = new string[frameStorageData.FramePaths.Count];
                    for (int j = 0; j < frameStorageData.FramePaths.Count; j++)
                    {
                        string framePath = frameStorageData.FramePaths[j];
                        // Only paths beginning with the old data folder name are rewritten to the
                        // new one. Other relative and rooted paths stay as they are.
                        renamedPaths[j] = framePath.StartsWith(oldDataDirName)
                            ? Path.Combine(_filePaths.ProjectDataDirName, framePath.Substring(oldDataDirName.TrimEnd('\\').Length + 1))
                            : framePath;
                    }
                    _data[i] = new FrameStorageData(frameStorageData.MeasuredData, renamedPaths);
                }
            }
        }

        private void SystemSettings_PropertyChanged(object sender, SystemSettingPropertyName args)
        {
            if (args == SystemSettingPropertyName.SystemTimestampCorrectionEnabled && CameraSet != null)
            {
                SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
                CameraSet.SetComputerTimestampCorrectionEnabled(systemSettings.CameraParameters.SystemTimestampCorrectionEnabled);
            }
        }
    }
}
