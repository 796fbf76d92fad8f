/*
 * Presenter base for a master view that follows the project lifetime. Once its window opens, it
 * registers with the project manager as a project lifetime listener, and while a project is open
 * it exposes that project's UI services through properties that return null when none is open. On
 * project open it stores the services, subscribes to the test manager's test and workflow events
 * and calls the derived OnProjectOpened; on close it calls OnProjectClosing first and drops the
 * services last. It also switches the master view's cursor on the UI thread during blocking
 * operations and while a test is starting or resuming.
 */
using EvraRen.Presenter.Base.Services;
using System;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;

namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// Convenience form that fixes the project manager type to UiProjectLifetimeManagerBase itself.
    /// </summary>
    public abstract class MasterViewProjectLifetimeAwarePresenter<TView> : MasterViewProjectLifetimeAwarePresenterBase<TView, UiProjectLifetimeManagerBase> where TView : class, IView
    {
        protected MasterViewProjectLifetimeAwarePresenter(IApplicationUiServices appServices, TView masterView) : base(appServices, masterView)
        {
        }
    }

    public abstract class MasterViewProjectLifetimeAwarePresenterBase<TView, TUiProjectManager> : LivePresenterBase<TUiProjectManager>, IUiProjectLifetimeEventListener
        where TView : class, IView
        where TUiProjectManager : UiProjectLifetimeManagerBase
    {
        protected readonly TView MasterView;
        private readonly ProjectRegistrationHelper _projectRegistrationHelper = new ProjectRegistrationHelper();
        /// <summary>
        /// This is non-null exactly between OnProjectOpened and OnProjectClosing, and every OrNull
        /// property reads from it.
        /// </summary>
        private ProjectUiServices _projectServicesOrNull;
        /// <summary>
        /// It is written only inside UI-thread callbacks and records that the test cursor is
        /// showing, so that only one restore follows it.
        /// </summary>
        private bool _testCursorSet;

        protected MasterViewProjectLifetimeAwarePresenterBase(IApplicationUiServices appServices, TView masterView) : base(appServices)
        {
            MasterView = masterView ?? throw new ArgumentNullException(nameof(masterView));
        }

        protected bool IsProjectOpen
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull != null;
            }
        }

        protected ProjectStorage ProjectStorageOrNull
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull?.ProjectStorage;
            }
        }

        protected UiTestManager TestManagerOrNull
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull?.TestManager;
            }
        }

        protected ValueFilteringManager FilteringManagerOrNull
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull?.FilteringManager;
            }
        }

        protected ExpressionsLifetimeManager ExpressionsManagerOrNull
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull?.ExpressionsManager;
            }
        }

        protected ShownFramesManager ShownFramesManagerOrNull
        {
            get
            {
                CheckInitialized();
                return _projectServicesOrNull?.ShownFramesManager;
            }
        }

        void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services)
        {
            // The services must be stored first, because TestManagerOrNull reads this field and
            // would otherwise return null and throw on subscription.
            _projectServicesOrNull = services;
            TestManagerOrNull.WorkflowStateChanging += OnApplicationStateChanging;
            TestManagerOrNull.TestStateChanging += OnTestStateChanging;
            TestManagerOrNull.TestStateChanged += OnTestStateChanged;
            OnProjectOpened();
        }

        void IUiProjectLifetimeEventListener.OnProjectClosing()
        {
            // The derived hook runs before unsubscribing and clearing, so it can still reach the
            // project services.
            OnProjectClosing();
            TestManagerOrNull.TestStateChanging -= OnTestStateChanging;
            TestManagerOrNull.TestStateChanged -= OnTestStateChanged;
            TestManagerOrNull.WorkflowStateChanging -= OnApplicationStateChanging;
            _projectServicesOrNull = null;
        }

        protected override void OnWindowOpen()
        {
            // SetInitialized must precede registration, since the ProjectManager getter throws
            // while uninitialized.
            SetInitialized();
            _projectRegistrationHelper.Initialize(ProjectManager, this);
        }

        protected override void OnWindowClose()
        {
            // Registration is released while the presenter is still initialized, reversing the
            // open order.
            _projectRegistrationHelper.Release();
            SetReleased();
        }

        protected override void MessageReporterOnBlockingOperationStarting(object sender, EventArgs e)
        {
            // The event may arrive on any thread, so the cursor change is marshalled to the UI
            // thread.
            AppUiServices.ViewFactory.RunOnUiThread(() =>
            {
                MasterView.CursorManager.SetBlockingOperationCursor();
            });
        }

        protected override void MessageReporterOnBlockingOperationFinished(object sender, EventArgs e)
        {
            AppUiServices.ViewFactory.RunOnUiThread(() =>
            {
                MasterView.CursorManager.RestoreCursor();
            });
        }

        protected virtual void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            //display spinner during test is starting
            switch (e.TestState)
            {
                // The busy cursor is set for start and restart and restored when TestInitialized or TestStopped,
                // whichever comes first, arrives in OnTestStateChanged.
                case DomainTestState.TestStarting:
                case DomainTestState.TestResuming:
                    // The flag is set in the same UI-thread callback as the cursor, so the restore
                    // callback in OnTestStateChanged sees it in order.
                    AppUiServices.ViewFactory.RunOnUiThread(() =>
                    {
                        MasterView.CursorManager.SetTestInProgressCursor();
                        _testCursorSet = true;
                    });
                    break;
            }
        }

        protected virtual void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestInitialized:
                case DomainTestState.TestStopped:
                    AppUiServices.ViewFactory.RunOnUiThread(() =>
                    {
                        // Whichever of TestInitialized or TestStopped arrives first clears the
                        // flag and restores the cursor; the later one finds the flag false and
                        // leaves the cursor alone.
                        if (_testCursorSet)
                        {
                            _testCursorSet = false;
                            MasterView.CursorManager.RestoreCursor();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Empty by default; derived presenters override it to react to workflow changes.
        /// </summary>
        protected virtual void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
        }

        protected abstract void OnProjectOpened();

        protected abstract void OnProjectClosing();
    }
}
