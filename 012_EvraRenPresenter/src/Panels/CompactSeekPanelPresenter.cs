/*
 * Drives a compact frame-seeking panel. The seeker is enabled with its length set to the frame
 * count whenever project storage holds data, and disabled when storage is empty or while a test or
 * recomputation is starting. It is refreshed on window open, after a test or recomputation stops,
 * after a high-speed download completes and after project data is reduced, and its position
 * follows each seek that was performed.
 */
using System;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    public class CompactSeekPanelPresenter : CameraSingleViewSceneProjectPresenter<ICompactSeekPanelView>
    {
        #region Constructors

        protected CompactSeekPanelPresenter(EvraRenApplicationUiServices appServices, ICompactSeekPanelView view)
            : base(appServices, view)
        {
        }

        #endregion

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();
            ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;
            ProjectStorage.DataReduced += ProjectStorage_DataReduced;
            RefreshFrameSeeker();
        }

        protected override void OnWindowClose()
        {
            ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;
            ProjectStorage.DataReduced -= ProjectStorage_DataReduced;
            base.OnWindowClose();
        }

        #region IPresenterBase

        protected override void OnTestStateChanging(object sender, Domain.Workflow.TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            var newState = e.TestState;
            // The seeker is disabled when a test or recomputation starts. Refreshes when either
            // has stopped re-enable it if data exists.
            if (newState == Domain.Workflow.DomainTestState.TestStarting
                || newState == Domain.Workflow.DomainTestState.RecomputeStarting)
            {
                View.EnableUi(false);
            }
        }

        protected override void OnTestStateChanged(object sender, Domain.Workflow.TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            var newState = e.TestState;
            if (newState == Domain.Workflow.DomainTestState.TestStopped 
                || newState == Domain.Workflow.DomainTestState.RecomputeStopped)
            {
                RefreshFrameSeeker();
            }
        }

        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            base.OnApplicationStateChanging(state);
            // Recomputes the seeker length after a high-speed download completes.
            if (state == UiTestManager.WorkflowState.HighSpeedDownloadCompleted)
            {
                RefreshFrameSeeker();
            }
        }

        #endregion

        #region ICompactSeekPanelPresenter

        public void SeekToFrame(int frameIndex)
        {
            // All cameras are stopped first only when camera frame files exist for that index; the
            // seek is requested in either case.
            if (ProjectStorage.FrameStorage.CameraFrameFilesExist(frameIndex))
            {
                TestManager.StopAllCameras();
            }
            ShownFramesManager.SeekToFrame(frameIndex, false);
        }

        #endregion

        #region Other Methods

        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            // Only completed seeks with a real index move the seeker; a negative index means no
            // frame and is ignored.
            if (e.EventType == ShownFramesEventType.SeekPerformed && e.FrameIndexOrNegative >= 0)
            {
                View.SetFrameSeekerPosition(e.FrameIndexOrNegative);
            }
        }

        private void ProjectStorage_DataReduced(object sender, EventArgs e)
        {
            RefreshFrameSeeker();
        }

        private void RefreshFrameSeeker()
        {
            // Example: with 120 stored frames the seeker is enabled with length 120, while empty
            // storage leaves it disabled.
            if (ProjectStorage.IsEmpty == false)
            {
                View.EnableUi(true);
                View.SetFrameSeekerLength(ProjectStorage.FrameStorage.Count);
            }
            else
            {
                View.EnableUi(false);
            }
        }

        #endregion Other Methods
    }
}
