/*
 * Recomputes a list of projects one after another on a background runner. Start queues the paths
 * and launches DoRunnerJob, which loads each project through the lifetime manager, starts its
 * recomputation, then polls until it is done before taking the next path. The test manager, scene
 * storages and project name come from the lifetime callbacks this listener receives, so they
 * change as projects open and close. Load failures, start failures and projects whose
 * recomputation stopped with a failed scene are collected as messages and handed to
 * RecomputationFinished when the task ends. Stop only requests an interrupt, which the job checks
 * while waiting and before each load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Properties;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Services
{
    public class BatchRecomputationService : BackgroundRunner, IUiProjectLifetimeEventListener, IBatchRecomputationService
    {
        private readonly IUiProjectLifetimeManager _uiProjectManager;
        /// <summary>
        /// Built from the event provider and this listener; it is disposed before the base runner
        /// in Dispose.
        /// </summary>
        private readonly ProjectRegistrationDisposableHelper _projectHelper;

        /// <summary>
        /// Set by OnProjectOpened and cleared by OnProjectClosing; DoRunnerJob treats null after a
        /// load as a failed load and skips the polling wait while it is null.
        /// </summary>
        private IUiTestManager _uiTestManager;
        /// <summary>
        /// Scenes of the open project, checked when its recomputation stops; null while no project
        /// is open.
        /// </summary>
        private IReadOnlyList<ISceneStorage> _sceneStorages;

        /// <summary>
        /// Replaced by a new queue on each Start, so paths left over from an interrupted run are
        /// dropped.
        /// </summary>
        private Queue<string> _projectQueue = new Queue<string>();
        /// <summary>
        /// File name of the open project, used as the prefix of error messages; null between
        /// projects.
        /// </summary>
        private string _currentProjectName;

        /// <summary>
        /// Collects the messages of one run; Start clears it, and the finished event hands over
        /// this same list instance.
        /// </summary>
        private readonly List<string> _errorList = new List<string>();

        // For testing:
        internal int RefreshTimeMs { get; set; } = 1000;

        public BatchRecomputationService(IUiProjectLifetimeManager uiProjectManager, IUiProjectLifetimeEventProvider lifetimeEventProvider)
            : base(nameof(BatchRecomputationService), false)
        {
            if (lifetimeEventProvider == null)
            {
                throw new ArgumentNullException(nameof(lifetimeEventProvider));
            }
            _uiProjectManager = uiProjectManager ?? throw new ArgumentNullException(nameof(uiProjectManager));
            _projectHelper = new ProjectRegistrationDisposableHelper(lifetimeEventProvider, this);
        }

        public bool IsRecomputationRunning => IsTaskRunning;
        public event EventHandler<BatchRecomputationFinishedArgs> RecomputationFinished;

        void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services)
        {
            // Checked before any field is set or any handler is attached, so a missing test
            // manager leaves no project state behind.
            if (services.TestManager == null)
            {
                throw new InvalidOperationException($"{nameof(services.TestManager)} must be initialized.");
            }

            _sceneStorages = services.ProjectStorage.SceneStorages;
            _currentProjectName = services.ProjectStorage.FilePaths.ProjectFileName;

            // Subscribing to the new manager lets failed scene results be recorded while this
            // project recomputes.
            services.TestManager.TestStateChanging += TestManager_OnTestStateChanging;
            SetUiTestManager(services.TestManager);
        }

        void IUiProjectLifetimeEventListener.OnProjectClosing()
        {
            // Both fields are set together in OnProjectOpened, so either being null means no
            // opened project was seen.
            if (_uiTestManager == null || _sceneStorages == null)
            {
                throw new InvalidOperationException("OnProjectOpened() has not been called.");
            }

            // Unsubscribes from the same manager instance that was subscribed at opening, before
            // the reference is dropped.
            _uiTestManager.TestStateChanging -= TestManager_OnTestStateChanging;
            _sceneStorages = null;
            _currentProjectName = null;
            SetUiTestManager(null);
        }

        internal void SetUiTestManager(IUiTestManager testManager)
        {
            _uiTestManager = testManager;
        }

        public void Start(IList<string> projectPaths)
        {
            // Checked before the argument, so a running job is reported even when the input is
            // null.
            if (IsTaskRunning)
            {
                throw new InvalidOperationException("Batch recomputation is already running.");
            }
            if (projectPaths == null)
            {
                throw new ArgumentNullException(nameof(projectPaths));
            }

            // The paths are copied into a new queue, so later changes to projectPaths do not
            // affect the run.
            _projectQueue = new Queue<string>(projectPaths);
            _errorList.Clear();

            StartAsync();
        }

        public void Stop()
        {
            if (!IsTaskRunning)
            {
                throw new InvalidOperationException("Batch recomputation is not running.");
            }

            InterruptJob(false);
        }

        /// <summary>
        /// With paths a and b: pass one waits for any recomputation already running, loads a and
        /// starts it; pass two waits for a, then loads b; pass three waits for b and breaks on the
        /// empty queue, so the last project has finished before the job returns.
        /// </summary>
        protected override void DoRunnerJob()
        {
            while (true)
            {
                if (_uiTestManager != null)
                {
                    // finish recomputation of previous project
                    while (_uiTestManager.RecomputationRunning || !_uiTestManager.ProcessingReady)
                    {
                        // Polls every RefreshTimeMs, and also keeps waiting while ProcessingReady
                        // is false even when no recomputation runs.
                        Thread.Sleep(RefreshTimeMs);
                        if (InterruptRequested)
                        {
                            // An interrupt during the wait stops the current project's
                            // recomputation before the job returns.
                            _uiTestManager.StopRecomputation(true);
                            return;
                        }
                    }
                }
                if (_projectQueue.Count == 0)
                {
                    break;
                }
                // open new project
                var currentPath = _projectQueue.Dequeue();

                // Checked after the dequeue, so an interrupt here drops this path without loading
                // it.
                if(InterruptRequested)
                {
                    return;
                }

                var open = _uiProjectManager.LoadExistingProject(currentPath, true);
                // A null test manager after loading means no opened project was reported, so the
                // path is logged and the loop moves on.
                if (!open || _uiTestManager == null)
                {
                    _errorList.Add($"{PresenterStrings.failedToLoadProject} {currentPath}.");
                    continue;
                }
                // start recomputation
                if (!_uiTestManager.StartRecomputation(true))
                {
                    // Uses the opened project's file name rather than the queued path.
                    _errorList.Add($"{_currentProjectName}: {PresenterStrings.startRecomputationFailed}");
                }
            }
        }

        protected override void OnTaskFinished()
        {
            base.OnTaskFinished();
            // An empty list means no load failure, start failure or failed scene was recorded
            // during the run.
            RecomputationFinished?.Invoke(this, new BatchRecomputationFinishedArgs(_errorList));
        }

        /// <summary>
        /// Only the stop of a recomputation during a batch run is checked. The project counts as failed
        /// if any of its scenes did not compute successfully.
        /// </summary>
        private void TestManager_OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            // State changes outside a batch run, and states other than RecomputeStopped, are
            // ignored.
            if (!IsTaskRunning || e.TestState != DomainTestState.RecomputeStopped)
            {
                return;
            }
            if (_sceneStorages != null)
            {
                // All is true for an empty scene list, so a project without scenes never adds an
                // error here.
                var allFinished = _sceneStorages.All(s => s.ComputationSucceeded);
                if (!allFinished)
                {
                    _errorList.Add($"{_currentProjectName}: " +
                                   $"{PresenterBaseStrings.recomputationFailedWarning} " +
                                   $"{PresenterBaseStrings.recomputationFailedHint}");
                }
            }
        }

        public override void Dispose()
        {
            _projectHelper.Dispose();
            base.Dispose();
        }
    }

    public class BatchRecomputationFinishedArgs: EventArgs
    {
        public BatchRecomputationFinishedArgs(IList<string> errors)
        {
            // Keeps the given list without copying it; null is rejected.
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        public IList<string> Errors { get; }
    }
}
