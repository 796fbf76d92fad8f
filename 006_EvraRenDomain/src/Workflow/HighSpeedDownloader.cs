namespace EvraRen.Domain.Workflow
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    using DigitalImageCorrelation.IO;

    using log4net;

    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Cameras.Devices.HighSpeed;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.Repository;
    using EvraRen.Domain.Repository.Import;
    using EvraRen.Utilities;
    using EvraRen.Utilities.DomainTools;

    using Sobriety.Geometry;

    public class HighSpeedDownloader : BackgroundRunner
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IHighSpeedCameraGroup _cameras;
        private readonly ProjectStorage _projectStorage;

        private IReadOnlyList<IReadOnlyList<int>> _frameRanges;

        public HighSpeedDownloader(ProjectStorage projectStorage, IHighSpeedCameraGroup cameraGroup)
            : base("HighSpeedDownloader", true)
        {
            this._projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
            this._cameras = cameraGroup ?? throw new ArgumentNullException(nameof(cameraGroup));
        }

        public void StartDownload(IReadOnlyList<RangeI> frameRanges)
        {
            if (frameRanges == null)
            {
                throw new ArgumentNullException();
            }

            if (frameRanges.Count != this._cameras.CameraCount)
            {
                throw new ArgumentException("Number of ranges does not correspond with number of cameras.");
            }

            if (frameRanges.Any(item => item.RangeSize != frameRanges[0].RangeSize))
            {
                throw new ArgumentException("All range sizes must be the same.");
            }

            this._frameRanges = frameRanges.Select(range => Enumerable.Range(range.Min, range.RangeSize + 1).ToArray()).ToArray();
            this._projectStorage.ReInitialize();
            this.StartAsync();
        }

        public void AbortDownload()
        {
            this.InterruptJob(true);
        }

        private void FixMeErrorWindow(string str)
        {
            MessageBox.Show(str, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void DoRunnerJob()
        {
            ITimestampProvider timestampProvider = new FpsTimestampProvider((double)this._cameras.Fps.Value);

            var cameras = ((HighSpeedCameraGroup)this._cameras)._cameras;
            if (cameras.Any(e => e is ChronosCamera))
            {
                ChronosCamera[] chronosCameras = cameras
                    .Where(e => e is ChronosCamera)
                    .Cast<ChronosCamera>()
                    .ToArray();

                // start download from Chronos camera and wait until it's downloaded
                for (int camId = 0; camId < chronosCameras.Length; camId++)
                {
                    chronosCameras[camId].DownloadToSmb(this._frameRanges[camId].First(), this._frameRanges[camId].Last(), $"chronos_video_{camId}");
                }

                while (chronosCameras.Any(c => !c.IsDownloaded))
                {
                    Thread.Sleep(1000);

                    if (this.InterruptRequested)
                    {
                        return;
                    }

                    int progress = 50;
                    foreach (ChronosCamera camera in chronosCameras)
                    {
                        int pos = camera.PlaybackPosition;
                        progress = Math.Min(progress, (pos - (int)camera.FramesOffsetForTriggerWhileRecording) * 50 / (this._frameRanges[0].Last() - this._frameRanges[0].First()));
                    }

                    progress = Math.Min(Math.Max(progress, 0), 50);
                    this.ReportIdentifiedProgress(progress);
                }

                string smbFolderPath = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters.ChronosCameraParameters.ChronosSmbFolderPath;
                string[] filesPath = new string[chronosCameras.Length];
                for (int i = 0; i < chronosCameras.Length; ++i)
                {
                    filesPath[i] = smbFolderPath + $"\\chronos_video_{i}.mp4";
                }

                Log.Info($"Loading files from {smbFolderPath}");
                foreach (var path in filesPath)
                {
                    Log.Info($" - file: {path}");
                }

                if (filesPath.Length != cameras.Count)
                {
                    string errormsg = "Number of files does not correspond with number of cameras. " +
                                      $"Chronos cameras: {chronosCameras.Length}, Files in setting: {filesPath.Length}.";
                    Log.Error(errormsg);
                    this.FixMeErrorWindow(errormsg);
                    return;
                }

                if (!filesPath.All(File.Exists))
                {
                    string errormsg = $"One or more files not found:";
                    foreach (var path in filesPath)
                    {
                        if (!File.Exists(path))
                        {
                            errormsg += $"\n - {path}";
                        }
                    }

                    Log.Error(errormsg);
                    this.FixMeErrorWindow(errormsg);
                    return;
                }

                // create video readers
                VideoReader[] videoReaders = new VideoReader[filesPath.Length];
                for (int i = 0; i < filesPath.Length; ++i)
                {
                    try
                    {
                        videoReaders[i] = new VideoReader(filesPath[i]);
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Failed to load video file: {filesPath[i]}. Error: {e.Message}");
                        this.FixMeErrorWindow($"Failed to load video file: {filesPath[i]}.");
                        return;
                    }
                }

                // offload video frames to file
                int totalFrames = videoReaders[0].FrameCount;
                for (int frameId = 0; frameId < totalFrames; frameId++)
                {
                    CameraFrameInfo timingInfo = timestampProvider.GetCameraFrameInfo(frameId);
                    if (timingInfo == null)
                    {
                        string errormsg = "Saving of high-speed frame skipped. Image skipped or ran out of timestamps.";
                        Log.Warn(errormsg);
                        this.FixMeErrorWindow(errormsg);

                        // if the timestamp provider ran out of timestamps, there's nothing to do
                        break;
                    }

                    CountedRef<CameraFrameData>[] images = new CountedRef<CameraFrameData>[cameras.Count];

                    for (int camNum = 0; camNum < cameras.Count; camNum++)
                    {
                        // read frame from the camera
                        Matrix<byte> imgData = videoReaders[camNum].ReadNextFrame();
                        if (imgData == null)
                        {
                            Log.Warn($"Skipping frame {frameId}: video {filesPath[camNum]} returned a null frame.");
                            continue;
                        }

                        // convert to project buffers
                        images[camNum] = new CountedRef<CameraFrameData>(new CameraFrameData(imgData.Width, imgData.Height));
                        Buffer.BlockCopy(imgData.Data, 0, images[camNum].Value.Data, 0, imgData.Width * imgData.Height);
                    }

                    if (images.All(img => img != null))
                    {
                        MeasuredData measurementRecord = new MeasuredData(timingInfo, 0);
                        this._projectStorage.TryAddFrameStorageData(measurementRecord, images, true, true);
                    }

                    if (images != null)
                    {
                        foreach (CountedRef<CameraFrameData> arcBuffer in images)
                        {
                            if (arcBuffer != null)
                            {
                                arcBuffer.Dispose();
                            }
                        }
                    }

                    this.ReportIdentifiedProgress(50d + ((frameId + 1) * 50 / (double)totalFrames));

                    if (this.InterruptRequested)
                    {
                        break;
                    }
                }

                foreach (VideoReader reader in videoReaders)
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                }

                foreach (string filePath in filesPath)
                {
                    // rename processed file
                    string processingTag = "_processed_" + DateTime.Now.ToString("dd.MM.yyyy_HH.mm.ss.fff");
                    File.Move(filePath, filePath.Insert(filePath.LastIndexOf(".", StringComparison.Ordinal), processingTag));
                }
            }
            else
            {
                int totalFrames = this._frameRanges[0].Count;
                for (int frameId = 0; frameId < totalFrames; frameId++)
                {
                    var timingInfo = timestampProvider.GetCameraFrameInfo(this._frameRanges[0][frameId]);
                    using (var framesFromCameras = this._cameras.RetrieveHsFrames(this._frameRanges.Select(range => range[frameId]).ToArray()))
                    {
                        if (framesFromCameras.All(a => a != null))
                        {
                            var measurementRecord = new MeasuredData(timingInfo, 0);
                            this._projectStorage.TryAddFrameStorageData(measurementRecord, framesFromCameras.ToArray(), frameId == totalFrames - 1, true);
                        }
                        else
                        {
                            Log.Warn("Saving of high-speed frame skipped. One or more images are null.");
                        }
                    }

                    this.ReportIdentifiedProgress(((frameId + 1) * 100) / (double)totalFrames);

                    if (this.InterruptRequested)
                    {
                        break;
                    }
                }
            }
        }
    }
}
