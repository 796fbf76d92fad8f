/*
 * Keeps a camera synchronization panel in step with the open project and the test state. The view
 * is disabled when the window opens, when a project closes and when a test starts; opening a
 * project fills it with master-capable cameras, sync modes and current sync parameters before
 * enabling it, and a stopped test enables it again. The sync checkbox follows the synced camera
 * set's active state through its SyncStateChanged event. Sync requests and the high-speed capture
 * tool go through the test manager.
 */
using System;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    public class CameraSynchronizationPresenter : MasterViewProjectLifetimeAwarePresenter<ICameraSynchronizationView>
    {
        #region Fields

        private readonly IViewFactory _viewFactory;
        private readonly SystemSettings _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

        #endregion

        #region Constructors

        protected CameraSynchronizationPresenter(EvraRenApplicationUiServices appServices, ICameraSynchronizationView view)
            : base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when no project is open or the project has no camera set; it is read again on each
        /// use, so it always reflects the current project.
        /// </summary>
        private SyncedCameraSet SyncSet => IsProjectOpen && ProjectStorageOrNull.CameraSet != null
            ? ProjectStorageOrNull.CameraSet.SyncedCameras
            : null;
        #endregion

        #region PresenterBase

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            _systemSettings.PropertyChanged += SystemSettings_PropertyChanged;
            // The UI stays disabled until OnProjectOpened enables it.
            MasterView.EnableUi(false);
        }

        protected override void OnWindowClose()
        {
            _systemSettings.PropertyChanged -= SystemSettings_PropertyChanged;
            base.OnWindowClose();
        }

        #endregion

        #region ProjectLifetimeAwarePresenterBase

        protected override void OnProjectOpened()
        {
            // Subscribes to the same set that OnProjectClosing unsubscribes from, since both read
            // SyncSet from the open project.
            if (SyncSet != null)
            {
                SyncSet.SyncStateChanged += SyncedCameraSet_SyncStateChanged;
            }

            if (ProjectStorageOrNull.CameraSet != null)
            {
                // Master camera choices are limited to the cameras applicable for the reference
                // camera indices held by the frame storage.
                var refCamIndices = ProjectStorageOrNull.FrameStorage.GetRefCameraIndices();
                var cams = ProjectStorageOrNull.CameraSet.MultiCamera.GetMasterApplicableCameraInfos(refCamIndices);

                var syncSet = ProjectStorageOrNull.CameraSet.SyncedCameras;
                MasterView.PopulateMasterCameraIdsAndSyncFeatures(cams, syncSet.AvailableSyncModes);
                MasterView.CameraSyncParameters = syncSet.CurrentSyncParameters;
            }

            // Sync controls are enabled only when the set offers some mode other than None.
            var syncIsAvailable = SyncSet != null && SyncSet.AvailableSyncModes != CameraSyncMode.None;
            MasterView.CameraSyncEnabled(syncIsAvailable);

            // High-speed controls are enabled only when the camera set has at least one high-speed
            // camera.
            var hasHighSpeedCamera = ProjectStorageOrNull.CameraSet != null
                                     && ProjectStorageOrNull.CameraSet.HighSpeedCameraCount > 0;

            MasterView.HighSpeedEnabled(hasHighSpeedCamera);

            // The view is enabled even without a camera set; the sync and high-speed controls
            // above were already enabled or disabled individually.
            MasterView.EnableUi(true);
            UpdateUiControls();
        }

        protected override void OnProjectClosing()
        {
            if (SyncSet != null)
            {
                SyncSet.SyncStateChanged -= SyncedCameraSet_SyncStateChanged;
            }

            // Returns the view to the disabled state it has while no project is open.
            MasterView.EnableUi(false);
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            if (e.TestState == DomainTestState.TestStarting)
            {
                // Controls are blocked while a test starts and runs and are re-enabled when it
                // has stopped.
                MasterView.EnableUi(false);
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            if (e.TestState == DomainTestState.TestStopped)
            {
                MasterView.EnableUi(true);
                UpdateUiControls();
            }
        }

        #endregion

        #region Event Handlers

        private void SyncedCameraSet_SyncStateChanged(object sender, EventArgs e)
        {
            UpdateUiControls();
        }

        private void SystemSettings_PropertyChanged(object sender, SystemSettingPropertyName args)
        {
            // True only when the open project's synced cameras report sync as active.
            bool testInProgress = IsProjectOpen && ProjectStorageOrNull.CameraSet != null
                               && ProjectStorageOrNull.CameraSet.SyncedCameras.IsSyncActive;

            // When the master auto-adjust setting changes while sync is active, sync is applied
            // again with the view's current parameters; all other setting changes are ignored.
            if (args == SystemSettingPropertyName.EnableMasterAutoAdjust && testInProgress)
            {
                TestManagerOrNull.SetCameraSynchronization(true, MasterView.CameraSyncParameters);
            }
        }

        #endregion

        #region Other Methods

        private void UpdateUiControls()
        {
            MasterView.SetCameraSyncChecked(SyncSet != null && SyncSet.IsSyncActive);
        }

        #endregion

        #region ICameraSynchronization

        public bool SetCameraSync(bool enableNotDisable, CameraSyncParameters parameters)
        {
            // Passes the request to the test manager and returns its result unchanged.
            return TestManagerOrNull.SetCameraSynchronization(enableNotDisable, parameters);
        }

        public void RunHighSpeedCaptureTool()
        {
            // Throws when no project is open or it has no high-speed camera; a project that is not
            // a measurement project only gets a warning. The modal tool window is owned by the
            // master view, and the test manager is told of a completed download only when the
            // dialog ends with Ok.
            if (!IsProjectOpen)
            {
                throw new InvalidOperationException("High-speed capture tool cannot be used on closed project.");
            }

            var cameraSet = ProjectStorageOrNull.CameraSet;
            if (cameraSet == null || cameraSet!=null && cameraSet.HighSpeedCameraCount == 0)
            {
                throw new InvalidOperationException("At least one high speed camera must be present in opened project.");
            }
            if (ProjectStorageOrNull.ProjectType != Domain.Repository.ProjectType.Measurement)
            {
                MessageReporter.ReportWarning(Properties.PresenterStrings.notAvailableInCalibrationProjectWarning, null);
                return;
            }

            using (var view = _viewFactory.CreateWindow<IHighSpeedCaptureToolView>(MasterView.Id))
            {
                if (view.ShowModal() == EnhancedDialogResult.Ok)
                {
                    TestManagerOrNull.NotifyHighSpeedDownloadComplete();
                }
            }
        }

        #endregion
    }
}
