/*
 * Bundles one open project's services for the UI. It exposes the storage, expression, filtering
 * and frame-rate parts of the domain services alongside a ShownFramesManager and a UiTestManager
 * that it owns. The nested Factory builds those two managers from the domain services and shared
 * UI dependencies, then passes everything to the private constructor. While alive, the instance
 * forwards test and workflow state changes from the test manager to the UI state manager.
 * Disposing it unsubscribes and disposes only the two owned managers.
 */
using System;
using EvraRen.Domain;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.Misc;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base
{
    public class ProjectUiServices : SingleDisposeObject
    {
        private readonly ProjectDomainServices _projectDomainServices;
        private readonly ShownFramesManager _shownFramesManagerDisposable;
        private readonly UiTestManager _testManagerDisposable;
        private readonly UiStateManager _uiStateManager;

        /// <summary>
        /// Inner constructor.
        /// </summary>
        /// <param name="projectDomainServices">Domain services implementation</param>
        /// <param name="uiStateManager">Application UI state manager</param>
        /// <param name="shownFramesManagerDisposable">Shown frames manager implementation</param>
        /// <param name="uiTestManagerDisposable">UI test manager implementation</param>
        private ProjectUiServices(ProjectDomainServices projectDomainServices, IHeartBeatProvider beatProvider, UiStateManager uiStateManager,
            ShownFramesManager shownFramesManagerDisposable, UiTestManager uiTestManagerDisposable)
        {
            // The heartbeat provider is only null-checked here; the instance does not keep it.
            if (beatProvider == null)
                throw new ArgumentNullException("beatProvider");
            _projectDomainServices = projectDomainServices ?? throw new ArgumentNullException("projectDomainServices");
            _uiStateManager = uiStateManager ?? throw new ArgumentNullException("uiStateManager");
            _shownFramesManagerDisposable = shownFramesManagerDisposable ?? throw new ArgumentNullException("shownFramesManagerDisposable");
            _testManagerDisposable = uiTestManagerDisposable ?? throw new ArgumentNullException("uiTestManagerDisposable");

            // Subscribing in the constructor ties the forwarding to this instance's lifetime, and
            // DisposeManagedResources removes the same handlers.
            TestManager.TestStateChanging += TestManager_TestStateChanging;
            TestManager.TestStateChanged += TestManager_TestStateChanged;
            TestManager.WorkflowStateChanging += TestManager_WorkflowStateChanging;
        }

        public ProjectStorage ProjectStorage => _projectDomainServices.ProjectStorage;

        public UiTestManager TestManager => _testManagerDisposable;

        public ExpressionsLifetimeManager ExpressionsManager => _projectDomainServices.ExpressionsManager;

        public ValueFilteringManager FilteringManager => _projectDomainServices.FilteringManager;

        public ProjectFrameRateCounter FrameRateCounter => _projectDomainServices.FrameRateCounter;

        public ShownFramesManager ShownFramesManager => _shownFramesManagerDisposable;

        /// <summary>
        /// Starting and resuming are forwarded from the changing event, so the UI state manager
        /// hears about them before the change completes.
        /// </summary>
        private void TestManager_TestStateChanging(object sender, TestStateEventArgs e)
        {
            //clear buffers upon new start of test
            if (e.TestState == DomainTestState.TestStarting || e.TestState == DomainTestState.TestResuming)
                _uiStateManager.ChangeTestState(e.TestState);
        }

        /// <summary>
        /// This condition is the complement of the one in TestManager_TestStateChanging, so a state
        /// raised on both events is forwarded once, through whichever handler covers it.
        /// </summary>
        private void TestManager_TestStateChanged(object sender, TestStateEventArgs e)
        {
            //for all events except test start and restart
            if (e.TestState != DomainTestState.TestStarting && e.TestState != DomainTestState.TestResuming)
                _uiStateManager.ChangeTestState(e.TestState);
        }

        private void TestManager_WorkflowStateChanging(UiTestManager.WorkflowState state)
        {
            _uiStateManager.ChangeWorkflowState(state);
        }

        protected override void DisposeManagedResources()
        {
            // Handlers are removed before the test manager is disposed, so the UI state manager
            // stops receiving its events before that teardown.
            TestManager.TestStateChanging -= TestManager_TestStateChanging;
            TestManager.TestStateChanged -= TestManager_TestStateChanged;
            TestManager.WorkflowStateChanging -= TestManager_WorkflowStateChanging;
            // The domain services and the UI state manager are not disposed here.
            _testManagerDisposable.Dispose();
            _shownFramesManagerDisposable.Dispose();
        }

        public class Factory
        {
            private readonly IHeartBeatProvider _beatProvider;
            private readonly IMessageReporter _messageReporter;
            private readonly UiStateManager _uiStateManager;

            public Factory(IMessageReporter messageReporter, IHeartBeatProvider beatProvider, UiStateManager uiStateManager)
            {
                _messageReporter = messageReporter;
                _beatProvider = beatProvider;
                _uiStateManager = uiStateManager;
            }

            public ProjectUiServices Create(ProjectDomainServices projectDomainServices)
            {
                // The frames manager is created first because the UI test manager takes it as a
                // constructor argument.
                var shownFramesManager = new ShownFramesManager(projectDomainServices.ProjectStorage, projectDomainServices.TestManager, _beatProvider);
                var testManager = new UiTestManager(
                    _messageReporter,
                    projectDomainServices,
                    _uiStateManager,
                    shownFramesManager);
                // The same beat provider and UI state manager are shared by every instance this
                // factory creates.
                return new ProjectUiServices(projectDomainServices, _beatProvider, _uiStateManager, shownFramesManager, testManager);
            }
        }
    }
}
