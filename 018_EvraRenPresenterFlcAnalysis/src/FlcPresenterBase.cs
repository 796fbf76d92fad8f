/*
 * Provides the shared lifecycle for the analysis window presenters. Opening and closing the window
 * bracket an initialized period, and opening and closing a project bracket a period in which
 * project services are available. On first show the presenter marks itself initialized and
 * registers with the UI project manager through a registration helper, so that it receives the
 * project lifetime callbacks. It also hooks the blocking-operation events so that it can switch
 * the view's cursor. Most service properties throw until initialization, so subclasses must reach
 * them only between window open and close.
 */
using System;
using EvraRen.Domain.FlcAnalysis.ProjectAggregation;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.FlcAnalysis
{
    public abstract class FlcPresenterBase<TView> : IInitializablePresenter, IUiProjectLifetimeEventListener where TView : class, IView
    {
        private readonly ProjectRegistrationHelper _projectRegistrationHelper;

        private readonly FlcApplicationUiServices _appUiServices;
        /// <summary>
        /// Set only while a project is open and null otherwise, which is what ProjectStorage
        /// returns outside that period.
        /// </summary>
        private ProjectUiServices _projectServices;
        private bool _initialized;

        protected FlcPresenterBase(FlcApplicationUiServices applicationUiServices, TView view)
        {
            _appUiServices = applicationUiServices;
            View = view;
            _projectRegistrationHelper = new ProjectRegistrationHelper();
        }

        protected TView View { get; }
        /// <summary>
        /// Unlike the other service properties, this one does not check initialization, so it works
        /// even before first show.
        /// </summary>
        protected FlcAnalysisUiProjectManager ProjectManager => _appUiServices.UiProjectManager;

        protected ProjectFlcDataAggregator ProjectAggregator
        {
            get
            {
                CheckInitialized();

                return ProjectManager.ProjectAggregator;
            }
        }
        protected ProjectStorage ProjectStorage
        {
            get
            {
                CheckInitialized();

                return _projectServices?.ProjectStorage;
            }
        }

        protected FlcStorage FlcStorage
        {
            get
            {
                CheckInitialized();

                return ProjectManager.FlcStorage;
            }
        }

        public IMessageReporter MessageReporter
        {
            get
            {
                CheckInitialized();

                return _appUiServices.MessageReporter;
            }
        }

        bool IInitializablePresenter.Initialized => _initialized;

        void IInitializablePresenter.InitializeOnFirstShow()
        {
            // Must run before the subscriptions below, because the MessageReporter getter throws
            // until OnWindowOpen has set the initialized flag.
            OnWindowOpen();

            MessageReporter.BlockingOperationStarting += MessageReporterOnBlockingOperationStarting;
            MessageReporter.BlockingOperationFinished += MessageReporterOnBlockingOperationFinished;
        }

        void IInitializablePresenter.ReleaseOnClosing()
        {
            // Unsubscribing must come before OnWindowClose, since after SetReleased the
            // MessageReporter getter would throw.
            MessageReporter.BlockingOperationStarting -= MessageReporterOnBlockingOperationStarting;
            MessageReporter.BlockingOperationFinished -= MessageReporterOnBlockingOperationFinished;

            OnWindowClose();
        }

        /// <summary>
        /// Overrides must call this base method before touching any checked property, and a second
        /// call without a release in between throws.
        /// </summary>
        protected virtual void OnWindowOpen()
        {
            SetInitialized();

            _projectRegistrationHelper.Initialize(ProjectManager, this);
        }

        protected virtual void OnWindowClose()
        {
            _projectRegistrationHelper.Release();

            SetReleased();
        }

        private void MessageReporterOnBlockingOperationStarting(object sender, EventArgs e)
        {
            // The cursor change is posted through the view factory to the UI thread rather than
            // run on the thread that raised the event.
            _appUiServices.ViewFactory.RunOnUiThread(() => { View.CursorManager.SetBlockingOperationCursor(); });
        }

        private void MessageReporterOnBlockingOperationFinished(object sender, EventArgs e)
        {
            _appUiServices.ViewFactory.RunOnUiThread(() => { View.CursorManager.RestoreCursor(); });
        }

        private void SetInitialized()
        {
            if (_initialized)
                throw new InvalidOperationException("Object has already been initialized.");

            _initialized = true;

            // The concrete subclass type is recorded with the instance checker for as long as the
            // presenter stays initialized, and SetReleased removes it again.
            InstanceChecker.Instance.Add(GetType());
        }

        private void SetReleased()
        {
            if (!_initialized)
                throw new InvalidOperationException("Object has not been initialized.");

            _initialized = false;

            InstanceChecker.Instance.Remove(GetType());
        }

        private void CheckInitialized()
        {
            if (!_initialized)
                throw new InvalidOperationException("Operation cannot be performed because the object is not initialized.");
        }

        void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services)
        {
            _projectServices = services;

            OnProjectOpened();
        }

        void IUiProjectLifetimeEventListener.OnProjectClosing()
        {
            // The subclass hook runs before the services are cleared, so it can still read
            // ProjectStorage while the project closes.
            OnProjectClosing();

            _projectServices = null;
        }

        protected abstract void OnProjectOpened();
        protected abstract void OnProjectClosing();
    }
}
