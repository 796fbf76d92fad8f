/*
 * Downloads recorded frames from the project's high-speed cameras and reports progress to the
 * dialog. Opening a project checks the camera set, takes the high-speed camera group, and creates
 * a downloader subscribed to its progress event. Closing the project unsubscribes and disposes
 * both, which relies on the opening step having completed. PrepareForDownload shows the estimated
 * size. StartDownload checks for one frame range per camera, all the same size, before handing the
 * ranges to the downloader. A progress report of exactly 100 percent tells the view the download
 * has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Dialogs
{
    public class HighSpeedDownloadPresenter : MasterViewProjectLifetimeAwarePresenter<IHighSpeedDownloadView>
    {
        /// <summary>
        /// Null until a project opens; created in OnProjectOpened and disposed in OnProjectClosing.
        /// </summary>
        private IHighSpeedCameraGroup _cameras = null;
        private HighSpeedDownloader _downloader = null;

        protected HighSpeedDownloadPresenter(EvraRenApplicationUiServices appServices,
            IHighSpeedDownloadView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
            // Fails fast rather than leaving the camera group and downloader unset when there is
            // no camera set or no high-speed camera.
            if (ProjectStorageOrNull.CameraSet == null)
            {
                throw new InvalidOperationException("No camera is connected.");
            }

            if (ProjectStorageOrNull.CameraSet.HighSpeedCameraCount == 0)
            {
                throw new InvalidOperationException("At least one high-speed camera must be connected.");
            }

            _cameras = ProjectStorageOrNull.CameraSet.GetHighSpeedCameras();

            _downloader = new HighSpeedDownloader(ProjectStorageOrNull, _cameras);
            _downloader.IdentifiedProgressChanged += Downloader_IdentifiedProgressChanged;
        }

        protected override void OnProjectClosing()
        {
            // Unsubscribing before disposing keeps late progress events from reaching the view.
            _downloader.IdentifiedProgressChanged -= Downloader_IdentifiedProgressChanged;
            _downloader.Dispose();
            _cameras.Dispose();
        }

        private void Downloader_IdentifiedProgressChanged(object sender, IdentifiedProgressEventArgs e)
        {
            MasterView.UpdateProgress(e.PercentageCompleted, e.RemainingTimeSeconds);

            // Completion is recognised only from a report of exactly 100 percent.
            if (e.PercentageCompleted == 100)
            {
                FinalizeDownloading();
            }
        }

        private void FinalizeDownloading()
        {
            MasterView.NotifyDownloadFinished();

            Log.Info("Downloading images from high-speed camera finished.");
        }

        private void UpdateInfo(int numberOfFramesToDownload)
        {
            double mbToDownloadOneFrame = _cameras.GetEstimatedDataFlowInfo().FrameSizeMBytes;
            // Example: a frame size of 2.5 MB and 400 frames give 1000 MB.
            double toalMbToDownload = mbToDownloadOneFrame * numberOfFramesToDownload;
            MasterView.ShowInfo(_cameras.CameraCount, numberOfFramesToDownload, toalMbToDownload);
        }

        public void PrepareForDownload(int frameCount)
        {
            UpdateInfo(frameCount);
        }

        public void StartDownload(IReadOnlyList<RangeI> frameRangesToDownload)
        {
            if (frameRangesToDownload == null)
            {
                throw new ArgumentNullException();
            }

            // One range per camera is required. For example, three cameras need a list of exactly
            // three ranges.
            if (frameRangesToDownload.Count != _cameras.CameraCount)
            {
                throw new ArgumentException("Number of ranges does not correspond with number of cameras.");
            }

            // Each range is compared with the first one. Sizes 100, 100 and 99 are rejected, while
            // 100, 100 and 100 pass.
            if (frameRangesToDownload.Any(item => item.RangeSize != frameRangesToDownload[0].RangeSize))
            {
                throw new ArgumentException("All range sizes must be the same.");
            }

            _downloader.StartDownload(frameRangesToDownload);

            Log.Info("Downloading images from high-speed camera started.");
        }

        public void AbortDownload()
        {
            _downloader.AbortDownload();

            Log.Info("Downloading images from high-speed camera aborted.");
        }

        /// <summary>
        /// A static logger named after the declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
