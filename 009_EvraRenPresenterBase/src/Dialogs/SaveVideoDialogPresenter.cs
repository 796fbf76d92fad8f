/*
 * Prepares the save-video dialog when a project opens and answers its queries while it is open. On
 * open it rejects an empty measurement, stops running cameras, then fills the view with playback
 * settings and a frame range ordered low to high plus a direction flag. SeekToFrame moves the
 * shown frame, and GetSavedFrameCount counts the frames in a range that pass the computed and
 * saved-frame filters.
 */
using System;
using System.Globalization;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Dialogs
{
    public class SaveVideoDialogPresenter : MasterViewProjectLifetimeAwarePresenter<ISaveVideoDialogView>
    {
        protected SaveVideoDialogPresenter(IApplicationUiServices appServices, ISaveVideoDialogView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
            // An empty measurement gets a warning, localized for the UI and invariant-culture for
            // the log, saving is disabled, and nothing else is initialized.
            if (ProjectStorageOrNull.IsEmpty)
            {
                string emptyMeasurementLogDetail = PresenterBaseStrings.ResourceManager.GetString("SaveVideoDialogPresenter_EmptyMeasurement", CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterBaseStrings.SaveVideoDialogPresenter_EmptyMeasurement, emptyMeasurementLogDetail);
                MasterView.SuppressSaveFunction();
                return;
            }

            var cameraSet = ProjectStorageOrNull.CameraSet;
            if (cameraSet != null && cameraSet.IsRunning)
            {
                cameraSet.StopAll();
            }

            RecordedDataPlaybackParameters playbackParameters = SettingsLocator.Instance.GetSettings<PresentationSettings>().RecordedDataPlaybackParameters;
            // The third argument passes ReferenceDataLocked into the view's computedDataAvailable
            // parameter.
            MasterView.InitPlaybackParameters(playbackParameters.Fps, playbackParameters.PlayOnlyComputedFrames, ProjectStorageOrNull.ReferenceDataLocked);

            // The range is ordered low to high and its direction travels separately: reference 80
            // and end 20 give 20..80 with rangeBackwards true.
            int rangeStart = Math.Min(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative);
            int rangeEnd = Math.Max(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative);
            // A shown frame of -1, or any frame before the range, is raised to rangeStart.
            int currentFrame = Math.Max(ShownFramesManagerOrNull.FrameIndexOrNegative, rangeStart);
            MasterView.InitRangeSelection(ProjectStorageOrNull.FrameStorage.Count, currentFrame, rangeStart, rangeEnd,
                ProjectStorageOrNull.ReferenceFrameIndexOrNegative > ProjectStorageOrNull.EndFrameIndexOrNegative);

            MasterView.UpdateVideoLength();
        }

        protected override void OnProjectClosing()
        {
        }

        public void SeekToFrame(int frameIndex)
        {
            if (ProjectStorageOrNull == null)
            {
                throw new InvalidOperationException("Project must be open for seek.");
            }
            // Without bypassing the heartbeat, the seek is shown at the next beat.
            ShownFramesManagerOrNull.SeekToFrame(frameIndex, bypassHeartbeat: false);
        }

        /// <summary>
        /// Walks rangeStart to rangeEnd inclusive by frameStep. With no filters, 0..10 with step 5
        /// counts 0, 5 and 10, giving 3, and a start past the end gives 0.
        /// </summary>
        public int GetSavedFrameCount(int rangeStart, int rangeEnd, int frameStep, bool computedFramesOnly)
        {
            int framesCount = 0;
            var rangeHasComputedData = ProjectStorageOrNull.CheckRangeForComputedData(rangeStart, rangeEnd);
            var rangeHasSavedFrames = ProjectStorageOrNull.CheckRangeForSavedFrames(rangeStart, rangeEnd);
            for (int i = rangeStart; i <= rangeEnd; i += frameStep)
            {
                // Frames without computed data are skipped only when that filter is requested and
                // the range holds some computed data at all.
                if (computedFramesOnly && rangeHasComputedData && !ProjectStorageOrNull.CheckMomentForComputedData(i))
                {
                    continue;
                }

                // Frames without saved images are skipped only if the range contains any saved
                // frames.
                if (rangeHasSavedFrames && !ProjectStorageOrNull.CheckMomentForSavedFrames(i))
                {
                    continue;
                }

                ++framesCount;
            }

            return framesCount;
        }
    }
}
