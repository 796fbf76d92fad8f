/*
 * Drives a panel that lists presets, loads one as the project, and starts or stops a live test. On
 * each project open it shows the preset files in the project's directory, together with the open
 * project file's path. Loading a preset replaces the open project through the project manager.
 * While the window is open, the view follows the UI state manager's current state. On test events
 * the panel's controls are disabled when a test or recomputation starts. On a stop, the project
 * storage is reinitialized in the changing step and the controls are enabled again in the changed
 * step.
 */
using System;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Workflow;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using LiteView = EvraRen.Presenter.LiteView;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Presenter.LiteView.Panels.Views;

namespace EvraRen.Presenter.LiteView.Panels
{
    /// <summary>
    /// The presenter of UI panel managing settings presets.
    /// </summary>
    public class PresetControlPresenter : Presenter<IPresetControlView>
    {
        protected PresetControlPresenter(LiteViewApplicationUiServices appServices, IPresetControlView view)
            : base(appServices, view)
        {
            // Kept for the presenter's lifetime, but subscribed to only while the window is open.
            _uiStateManager = appServices.UiStateManager;
        }
        
        public void StartTest()
        {
            if (TestManager == null)
            {
                throw new InvalidOperationException("Project must be open");
            }

            // The flags ask the test manager to start the testing machine as well and mark the
            // request as not handled remotely.
            TestManager.StartLiveTest(startTestingMachine: true, handledRemotely: false);
        }

        public void StopTest()
        {
            if (TestManager == null)
            {
                throw new InvalidOperationException("Project must be open");
            }

            TestManager.StopLiveTest(stopTestingMachine: true, handledRemotely: false);
        }

        public void LoadPreset(string presetPath)
        {
            // The bool returned by LoadExistingProject isn't used here. The manager reports a
            // failed load itself.
            ProjectManager.LoadExistingProject(presetPath);
        }

        #region event handlers

        protected override void OnProjectOpened()
        {
            if (ProjectStorage == null)
            {
                throw new InvalidOperationException("Project must be open.");
            }

            ProjectFilePaths filePaths = ProjectStorage.FilePaths;
            // Lists presets from the project directory and passes the open project's file path
            // along with it.
            View.ShowPresetsInFolder(filePaths.ProjectDirPath, filePaths.ProjectFilePath);
        }

        /// <summary>
        /// The panel keeps no project-bound state, so there is nothing to undo on close.
        /// </summary>
        protected override void OnProjectClosing() { }

        protected override void OnWindowOpen()
        {
            // The base call must come first: it marks the presenter initialized and registers it
            // for project events.
            base.OnWindowOpen();

            _uiStateManager.UiStateChanged += UiStateManager_UiStateChanged;
            // Applies the current state at once, so the view matches without waiting for the next
            // change event.
            View.ChangeUiState(_uiStateManager.CurrentState);
        }

        protected override void OnWindowClose()
        {
            // Unsubscribes before the base releases the presenter, in the reverse order of
            // OnWindowOpen.
            _uiStateManager.UiStateChanged -= UiStateManager_UiStateChanged;
            base.OnWindowClose();
        }
        
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            // The base sets the test-in-progress cursor first.
            base.OnTestStateChanging(sender, e);

            if (ProjectStorage == null)
            {
                throw new InvalidOperationException("Project must be open");
            }

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    View.EnableUiForRunningState(false);
                    break;
                 
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // Storage is reinitialized in the changing step. The controls come back only
                    // in OnTestStateChanged.
                    ProjectStorage.ReInitialize(liveTestRunning: false);
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // Starting states aren't handled here; OnTestStateChanging already disabled
                    // the controls for them.
                    View.EnableUiForRunningState(true);
                    break;
            }
        }

        private void UiStateManager_UiStateChanged(object sender, EventArgs e)
        {
            // The new state is read from the manager, not from the event arguments.
            View.ChangeUiState(_uiStateManager.CurrentState);
        }

        #endregion event handlers

        private readonly UiStateManager _uiStateManager;
    }
}
