/*
 * Builds frame storage from one image sequence or video per camera. ImportFilesOrVideo wraps each
 * camera's imported file string in an import source. Import then reads one frame path from every
 * source per step and pairs that set with timing and, for legacy providers, with sensor and
 * sync-box data. The sources are disposed before the frames are wrapped in a FrameStorage.
 * Progress is raised through ProgressChanged during the run and once more at 100 percent when it
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Import
{
    public class DataImporter
    {
        /// <summary>
        /// Supplies the timing for each frame; when it also implements ILegacyProjectDataProvider,
        /// it is the source of sensor and sync-box data too.
        /// </summary>
        private readonly ITimestampProvider _timestampProvider;

        public DataImporter(ITimestampProvider timestampProvider)
        {
            // A null provider fails here rather than on the first frame of an import.
            _timestampProvider = timestampProvider ?? throw new ArgumentNullException("timestampProvider");
        }

        public event EventHandler<IdentifiedProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Steps all sources in lockstep, one frame from each per pass, until any one of them runs
        /// out; the result holds one entry for each frame that got timing info.
        /// </summary>
        private FrameStorageData[] Import(IDataImportSource[] frameSources, ProjectFilePaths filePaths, bool importSensorDataIfAvailable)
        {
            List<FrameStorageData> data = new List<FrameStorageData>();

            // Used only as the denominator of the progress percentage; Min on an empty source
            // array throws.
            int frameCount = frameSources.Min(a => a.FrameCount);
            Stopwatch importWatch = new Stopwatch();
            importWatch.Start();

            // There is no loop condition: the loop ends only when some source returns null.
            for (int frameId = 0; ; )
            {
                string[] frameForLoad = new string[frameSources.Length];

                // Load frames from all camera sources
                bool allFramesAreAvailable = true;
                for (int cameraIndex = 0; cameraIndex < frameSources.Length; cameraIndex++)
                {
                    string localFramePath = filePaths.GetFrameFilePath(cameraIndex, frameId);
                    frameForLoad[cameraIndex] = frameSources[cameraIndex].GetNextFramePath(localFramePath);

                    if (frameForLoad[cameraIndex] == null)
                    {
                        allFramesAreAvailable = false;
                        break;
                    }
                    // Paths inside the project folder are kept relative to it: with ProjectDirPath
                    // "C:\P\" the trimmed length is 4, so Substring(5) turns "C:\P\a.png" into
                    // "a.png".
                    if (frameForLoad[cameraIndex].StartsWith(filePaths.ProjectDirPath))
                    {
                        frameForLoad[cameraIndex] = frameForLoad[cameraIndex].Substring(filePaths.ProjectDirPath.TrimEnd('\\').Length + 1);
                    }
                }

                // One short source ends the import for every camera, so the number of imported
                // frames follows the shortest source.
                if (!allFramesAreAvailable)
                    break;

                // Load Frame
                var frameInfo = _timestampProvider.GetCameraFrameInfo(frameId);

                // When the provider returns null, the paths just read are dropped and frameId is
                // not advanced, so the next pass asks the sources again under the same id.
                if (frameInfo != null)
                {
                    MeasuredData measuredData;
                    if (_timestampProvider is ILegacyProjectDataProvider legacyProvider)
                    {
                        // A legacy provider is always asked for sync-box data, but for sensor data
                        // only when the caller asked for it.
                        SensorData? sensorData = importSensorDataIfAvailable ? legacyProvider.GetTestingMachineSensorData(frameId) : null;
                        SyncBoxData? syncBoxData = legacyProvider.GetSyncBoxData(frameId);
                        measuredData = new MeasuredData(frameInfo, 0, sensorData, syncBoxData);
                    }
                    else
                        measuredData = new MeasuredData(frameInfo, 0);

                    data.Add(new FrameStorageData(measuredData, frameForLoad));

                    // Example: frame 50 of 200 gives 25 percent; the value is truncated to int for
                    // the event.
                    var percent = (double)(100 * frameId) / (double)frameCount;
                    int remainingTimeSeconds = importWatch.GetRemainingTimeSeconds(percent);
                    ProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs((int)percent, remainingTimeSeconds));
                    frameId++;
                }
            }

            // Raised once more after the loop, so listeners see completion even when no frame was
            // imported.
            ProgressChanged?.Invoke(this, new IdentifiedProgressEventArgs(100, 0));

            return data.ToArray();
        }

        public FrameStorage ImportFilesOrVideo(SceneSetup cameraSetup, ProjectFilePaths projectFilePaths, bool importSensorDataIfAvailable)
        {
            // Each entry is either a newline-separated list of image paths or a single video path,
            // one entry per camera.
            string[] files = cameraSetup.ExtractUniqueImportedFiles();

            IDataImportSource[] frameSources = new IDataImportSource[files.Length];
            for (int cameraIndex = 0; cameraIndex < files.Length; cameraIndex++)
            {
                // The match is case-insensitive and may fall anywhere in the string, so any entry
                // that mentions a supported image extension is read as an image list.
                if (CameraFrameData.SupportedImageExtensions.Any(item => files[cameraIndex].ToLower().Contains(item)))
                {
                    string[] fileNames = files[cameraIndex].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    Array.Sort(fileNames);  // Popup has the filenames in a random order
                    frameSources[cameraIndex] = new ImageImportSource(fileNames);
                }
                else    // In thesi case files includes a video file path
                {
                    frameSources[cameraIndex] = new VideoImportSource(files[cameraIndex]);
                }
            }

            FrameStorageData[] data = Import(frameSources, projectFilePaths, importSensorDataIfAvailable);
            // Sources are released only after Import has read all the frames it needs.
            frameSources.ForEach(item => item.Dispose());

            return new FrameStorage(data, cameraSetup.GroupIdMapping, projectFilePaths);
        }
    }
}
