/*
 * Base for presenters bound to one scene of an open project. The constructor checks for a
 * non-empty view array with no null entries, takes the scene index from the first view and
 * resolves that scene's storage. OnWindowOpen marks the presenter initialized and subscribes to
 * heartbeat, project-lifetime and test events. OnWindowClose removes those subscriptions and then
 * releases the presenter. Test-state and blocking-operation events change the cursor of every view
 * on the UI thread. A project closing while the presenter is initialized runs the close path, and
 * a project opening during its lifetime throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Domain;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Properties;
using EvraRen.Utilities;

namespace EvraRen.Presenter
{
    public abstract class SceneProjectPresenterBase<TView> : LivePresenterBase<EvraRenUiProjectManager>
        where TView : IView
    {
        protected readonly ProjectUiServices ProjectServices;

        protected readonly int SceneIndex;

        protected readonly ISceneStorage SceneStorage;

        /// <summary>
        /// Holds the validated constructor array, and every cursor update goes through all of it.
        /// </summary>
        protected readonly IReadOnlyList<TView> Views;

        protected SceneProjectPresenterBase(EvraRenApplicationUiServices appServices, TView[] views)
            : base(appServices)
        {
            this.AppUiServices = appServices ?? throw new ArgumentNullException(nameof(appServices));
            // Construction fails right away when no project is open, because the scene storage
            // lookup below needs ProjectUiServices.
            this.ProjectServices = appServices.ProjectManager.ProjectUiServices
                                ?? throw new InvalidOperationException(
                                       "Project must be opened for construction of this type of presenter.");

            if (views == null)
            {
                throw new ArgumentNullException(nameof(views));
            }

            if (views.Length == 0)
            {
                throw new InvalidOperationException("At least one view must exist.");
            }

            // Every view is checked before any is stored, so an array with a null entry never
            // reaches Views.
            foreach (TView view in views)
            {
                if (view == null)
                {
                    throw new InvalidOperationException("view cannot be null");
                }
            }

            this.Views = views;

            // Only the first view's SceneGroupIndex is used, and the indices of the other views
            // are not compared.
            this.SceneIndex = views[0].Id.SceneGroupIndex;
            this.SceneStorage = this.ProjectServices.ProjectStorage.SceneStorages[this.SceneIndex];
        }

        protected EvraRenApplicationUiServices AppUiServices { get; }

        /// <summary>
        /// Unlike the SceneStorage field set in the constructor, reads of this property go through
        /// CheckInitialized, and so do TestManager and ShownFramesManager.
        /// </summary>
        protected ProjectStorage ProjectStorage
        {
            get
            {
                this.CheckInitialized();
                return this.ProjectServices.ProjectStorage;
            }
        }

        protected UiTestManager TestManager
        {
            get
            {
                this.CheckInitialized();
                return this.ProjectServices.TestManager;
            }
        }

        protected ShownFramesManager ShownFramesManager
        {
            get
            {
                this.CheckInitialized();
                return this.ProjectServices.ShownFramesManager;
            }
        }

        /// <summary>
        /// This is null when the project has no CameraSet; otherwise it is this scene's entry, read
        /// through the guarded ProjectStorage.
        /// </summary>
        protected IPropertyCameras SceneCameraOrNull =>
            this.ProjectStorage.CameraSet?.PropertyCameras[this.SceneIndex];


        protected override void OnWindowOpen()
        {
            // The presenter is marked initialized first because TestManager, used below, goes
            // through CheckInitialized.
            this.SetInitialized();

            this.AppUiServices.HeartBeatProvider.UiHeartBeat += this.HeartBeatProvider_UiHeartBeat;

            this.ProjectManager.ProjectOpened += this.ProjectManager_ProjectOpened;
            this.ProjectManager.ProjectClosing += this.ProjectManager_ProjectClosing;

            this.TestManager.TestStateChanging += this.OnTestStateChanging;
            this.TestManager.TestStateChanged += this.OnTestStateChanged;

            this.TestManager.WorkflowStateChanging += this.OnApplicationStateChanging;
        }

        protected override void OnWindowClose()
        {
            this.TestManager.TestStateChanging -= this.OnTestStateChanging;
            this.TestManager.TestStateChanged -= this.OnTestStateChanged;

            this.TestManager.WorkflowStateChanging -= this.OnApplicationStateChanging;

            this.ProjectManager.ProjectOpened -= this.ProjectManager_ProjectOpened;
            this.ProjectManager.ProjectClosing -= this.ProjectManager_ProjectClosing;

            this.AppUiServices.HeartBeatProvider.UiHeartBeat -= this.HeartBeatProvider_UiHeartBeat;

            // Release comes last because the TestManager reads above still go through
            // CheckInitialized.
            this.SetReleased();
        }

        protected virtual void OnUiHeartBeat()
        {
        }

        protected override void MessageReporterOnBlockingOperationStarting(object sender, EventArgs e)
        {
            // The work is marshalled through RunOnUiThread, so the cursor change runs on the UI
            // thread whichever thread raises the event.
            this.AppUiServices.ViewFactory.RunOnUiThread(() => { this.Views.ForEach(view => view.CursorManager.SetBlockingOperationCursor()); });
        }

        protected override void MessageReporterOnBlockingOperationFinished(object sender, EventArgs e)
        {
            this.AppUiServices.ViewFactory.RunOnUiThread(() => { this.Views.ForEach(view => view.CursorManager.RestoreCursor()); });
        }

        private void HeartBeatProvider_UiHeartBeat(object sender, HeartBeatEventArgs e)
        {
            this.OnUiHeartBeat();
        }

        private void ProjectManager_ProjectOpened(object sender, ProjectLifetimeEventArgs e)
        {
            // Opening a project while this presenter is subscribed throws, because its scene
            // storage comes from the project it was built with.
            throw new InvalidOperationException("Project cannot be opened during lifetime of this presenter.");
        }

        private void ProjectManager_ProjectClosing(object sender, ProjectLifetimeEventArgs e)
        {
            // Returns early unless the presenter reports Initialized, so the teardown runs only
            // after OnWindowOpen.
            if (!((IInitializablePresenter)this).Initialized)
            {
                return;
            }

            // Runs the same teardown as a window close, detaching from every event joined in
            // OnWindowOpen.
            this.OnWindowClose();
        }

        /// <summary>
        /// Starting a test or a recomputation switches every view to the test cursor. Other states leave the cursor
        /// unchanged.
        /// </summary>
        protected virtual void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    this.AppUiServices.ViewFactory.RunOnUiThread(() => { this.Views.ForEach(view => view.CursorManager.SetTestInProgressCursor()); });
                    break;
            }
        }

        /// <summary>
        /// Only an initialized test and a stopped recomputation restore the cursor. Any other state keeps the test cursor.
        /// </summary>
        protected virtual void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestInitialized:
                case DomainTestState.RecomputeStopped:
                    this.AppUiServices.ViewFactory.RunOnUiThread(() => { this.Views.ForEach(view => view.CursorManager.RestoreCursor()); });
                    break;
            }
        }

        /// <summary>
        /// Hook for workflow state changes; it does nothing unless overridden.
        /// </summary>
        protected virtual void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
        }

        /// <summary>
        /// The lookup uses this presenter's SceneIndex with the view's CamStorageIndex, and the
        /// projectStorage argument lets callers look up in a storage other than the current one.
        /// </summary>
        protected ICameraStorage GetCameraStorage(ProjectStorage projectStorage, IView view)
        {
            return projectStorage.SceneStorages[this.SceneIndex].CameraStorages[view.Id.CamStorageIndex];
        }

        protected ICameraStorage GetCameraStorage(IView view)
        {
            // Goes through the guarded ProjectStorage, and therefore through CheckInitialized.
            return this.GetCameraStorage(this.ProjectStorage, view);
        }


        protected int GetCameraIndex(ProjectStorage projectStorage, IView view)
        {
            // Maps the view's camera storage slot to a frame index for the scene. For example, if
            // GetCameraFrameIndices returns [2, 5] and CamStorageIndex is 1, the result is 5.
            return projectStorage.FrameStorage.GetCameraFrameIndices(this.SceneIndex)[view.Id.CamStorageIndex];
        }

        /// <summary>
        /// Shows reference frame if required, or shows a warning if reference frame is missing
        /// </summary>
        /// <returns>If there are no missing shown frames, returns true; otherwise returns false</returns>
        protected bool ShowReferenceFramesIfPossible()
        {
            // Seeks to the reference first, so the shown frames read below come after the seek.
            this.ShownFramesManager.SeekToReference(true);

            bool isThereMissingShownFrames;
            using (DisposableIList<CountedRef<CameraFrameData>> sceneShownFrames = this.ShownFramesManager.GetShownFrames(this.SceneIndex))
            {
                // Despite the variable's name, this is true when every shown frame is non-null.
                // For example, [frame, null] gives false, which leads to the warning. The list is
                // disposed right after this check.
                isThereMissingShownFrames = sceneShownFrames.All(item => item != null);
            }

            if (!isThereMissingShownFrames)
            {
                // This only warns, and the caller handles the false result.
                this.MessageReporter.ReportWarning(PresenterStrings.referenceFramesMissingWarning, string.Empty);
            }

            return isThereMissingShownFrames;
        }
    }
}
