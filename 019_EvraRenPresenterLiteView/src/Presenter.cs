/*
 * Base class for LiteView presenters; it ties a view to the application services and to the open
 * project's lifetime. The view's first show calls InitializeOnFirstShow. This runs OnWindowOpen,
 * which marks the presenter initialized and registers it with the project manager, and then
 * subscribes the heartbeat and blocking-operation cursor handlers. ReleaseOnClosing undoes these
 * steps in reverse. In between, the project lifetime calls store or drop ProjectServices, hook the
 * test manager's state events and forward to the subclass hooks. Most service properties throw
 * unless the presenter is initialized, and cursor changes go through the view factory's
 * RunOnUiThread.
 */
using System;
using EvraRen.Utilities;
using EvraRen.Presenter.Base;
using EvraRen.Domain.Workflow;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Services;
using LiteView = EvraRen.Presenter.LiteView;
using EvraRen.Presenter.LiteView.Services;


namespace EvraRen.Presenter.LiteView
{
    /// <summary>
    /// An abstract presenter of an LiteView application. 
    /// </summary>
    public abstract class Presenter<TView>
        : IInitializablePresenter
        , IUiProjectLifetimeEventListener
        where TView : class, IView
    {
        #region Public Interface
        
        /// <example>
        /// <code>
        /// <![CDATA[
        /// public MyPresenter(ApplicationUiServicesExt appServices, IMyView view)
        ///               : base(appServices, view)
        /// {}
        /// ]]>
        /// </code>
        /// </example>
        /// <exception cref="ArgumentNullException">
        /// view is null.
        /// </exception>
        protected Presenter(LiteViewApplicationUiServices applicationUiServices, TView view)
        {
            // Both arguments are required; a null one throws ArgumentNullException with that
            // parameter's name.
            _applicationUiServices = applicationUiServices ?? throw new ArgumentNullException(nameof(applicationUiServices));
            View = view ?? throw new ArgumentNullException(nameof(view));
        }

        /// <summary>
        /// Calls "OnProjectOpened()" when project has been successfully opened.
        /// </summary>
        protected abstract void OnProjectOpened();
        /// <summary>
        /// Calls "OnProjectClosing" when project is about to be closed. Note the possible use cases:
        /// 1. project being closed
        /// 2. another project being loaded (and so first the current is closed, down to nothing)
        /// </summary>
        protected abstract void OnProjectClosing();

        #endregion Public Interface

        #region Properties

        public IMessageReporter MessageReporter
        {
            get 
            {
                // Throws before the first show or after release, like the other guarded getters.
                CheckInitialized();
                return _applicationUiServices.MessageReporter; 
            }
        }

        /// <summary>
        /// Set only between project open and close and null otherwise, which is why ProjectStorage
        /// and TestManager can return null.
        /// </summary>
        protected ProjectUiServices ProjectServices { get; private set; }

        protected ProjectStorage ProjectStorage
        {
            get
            {
                CheckInitialized();
                // Can be null even when the presenter is initialized, namely when no project is
                // open.
                return ProjectServices?.ProjectStorage;
            }
        }

        protected UiTestManager TestManager
        {
            get
            {
                CheckInitialized();
                return ProjectServices?.TestManager;
            }
        }

        protected LiteViewUiProjectManager ProjectManager
        {
            get
            {
                CheckInitialized();
                // Doesn't depend on an open project, so no null-conditional access is needed.
                return _applicationUiServices.ProjectManager;
            }
        }

        #endregion Properties

        #region IInitializablePresenter Members

        bool IInitializablePresenter.Initialized => _initialized;
        
        void IInitializablePresenter.InitializeOnFirstShow()
        {
            // OnWindowOpen must run first: it sets _initialized, and the MessageReporter getter
            // below throws until that flag is set.
            this.OnWindowOpen();

            _applicationUiServices.HeartBeatProvider.UiHeartBeat += HeartBeatProvider_UiHeartBeat;
            this.MessageReporter.BlockingOperationStarting += MessageReporterOnBlockingOperationStarting;
            this.MessageReporter.BlockingOperationFinished += MessageReporterOnBlockingOperationFinished;
        }

        void IInitializablePresenter.ReleaseOnClosing()
        {
            // These unsubscriptions must come before OnWindowClose, because SetReleased clears the
            // flag and MessageReporter would then throw.
            _applicationUiServices.HeartBeatProvider.UiHeartBeat -= HeartBeatProvider_UiHeartBeat;
            this.MessageReporter.BlockingOperationStarting -= MessageReporterOnBlockingOperationStarting;
            this.MessageReporter.BlockingOperationFinished -= MessageReporterOnBlockingOperationFinished;

            this.OnWindowClose();
        }

        #endregion

        #region IUiProjectLifetimeEventListener Members

        void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services)
        {
            // Storing the services before the subclass hook means ProjectStorage and TestManager
            // are non-null inside it.
            this.ProjectServices = services;

            // The test state handlers are attached per project, because the test manager belongs
            // to that project's services.
            this.ProjectServices.TestManager.TestStateChanging += OnTestStateChanging;
            this.ProjectServices.TestManager.TestStateChanged += OnTestStateChanged;

            OnProjectOpened();
        }

        void IUiProjectLifetimeEventListener.OnProjectClosing()
        {
            // The subclass hook runs while ProjectServices is still set, so it can unsubscribe
            // from project objects.
            OnProjectClosing();

            if (this.ProjectServices == null)
            {
                throw new InvalidOperationException("Project is not open.");
            }

            this.ProjectServices.TestManager.TestStateChanging -= OnTestStateChanging;
            this.ProjectServices.TestManager.TestStateChanged -= OnTestStateChanged;

            // From here until the next open, ProjectStorage and TestManager return null.
            this.ProjectServices = null;
        }

        #endregion IUiProjectLifetimeEventListener Members

        #region Event handlers

        protected virtual void OnWindowOpen()
        {
            // SetInitialized throws on a second call, so a window can't open twice without closing
            // in between. Overrides must call this base method.
            SetInitialized();
            // ProjectManager checks _initialized, so this call has to come after SetInitialized.
            _projectRegistrationHelper.Initialize(ProjectManager, this);
        }

        protected virtual void OnWindowClose()
        {
            // Releases the registration before clearing the flag, the reverse of OnWindowOpen.
            _projectRegistrationHelper.Release();
            SetReleased();
        }

        /// <summary>
        /// Called only while initialized, through HeartBeatProvider_UiHeartBeat.
        /// </summary>
        protected virtual void OnUiHeartBeat() { }

        /// <summary>
        /// Sets the test-in-progress cursor when a test is being prepared.
        /// </summary>
        /// <remarks>
        /// Called by Project.Test.StateChanging, presenter is registered to this event by <see cref="ProjectRegistrationHelper"/>.
        /// </remarks>
        protected virtual void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    // The cursor change is posted through RunOnUiThread rather than made directly
                    // in the handler.
                    _applicationUiServices.ViewFactory.RunOnUiThread(() => View.CursorManager.SetTestInProgressCursor());
                    break;
            }
        }

        protected virtual void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // Only the stopped states restore the cursor, undoing what OnTestStateChanging
                    // set for the starting states.
                    _applicationUiServices.ViewFactory.RunOnUiThread(() => View.CursorManager.RestoreCursor());
                    break;
            }
        }

        #endregion Event handlers

        #region Private Methods
        
        private void SetInitialized()
        {
            if (_initialized)
            {
                throw new InvalidOperationException("Object has already been initialized.");
            }

            _initialized = true;

            // Registered by concrete type and paired with the Remove in SetReleased.
            InstanceChecker.Instance.Add(this.GetType());
        }

        private void SetReleased()
        {
            if (!_initialized)
            {
                throw new InvalidOperationException("Object has not been initialized.");
            }

            _initialized = false;

            InstanceChecker.Instance.Remove(this.GetType());
        }

        private void CheckInitialized()
        {
            if (!_initialized)
            {
                throw new InvalidOperationException("Operation cannot be performed because the object is not initialized.");
            }
        }

        private void MessageReporterOnBlockingOperationStarting(object sender, EventArgs e)
        {
            _applicationUiServices.ViewFactory.RunOnUiThread(() => View.CursorManager.SetBlockingOperationCursor());
        }

        private void MessageReporterOnBlockingOperationFinished(object sender, EventArgs e)
        {
            _applicationUiServices.ViewFactory.RunOnUiThread(() => View.CursorManager.RestoreCursor());
        }

        private void HeartBeatProvider_UiHeartBeat(object sender, HeartBeatEventArgs e)
        {
            // Skips the subclass hook whenever the flag is false.
            if (_initialized)
            {
                OnUiHeartBeat();
            }
        }

        #endregion Private Methods

        private readonly ProjectRegistrationHelper _projectRegistrationHelper = new ProjectRegistrationHelper();
        /// <summary>
        /// Never null after construction.
        /// </summary>
        protected readonly TView View;
        private readonly LiteViewApplicationUiServices _applicationUiServices;

        /// <summary>
        /// True from OnWindowOpen until OnWindowClose.
        /// </summary>
        private bool _initialized;
    }
}
