/*
 * Holds the UI services of at most one opened project and relays domain open and close
 * notifications to the UI. On open it creates ProjectUiServices through the factory, informs the
 * UI state manager and raises ProjectOpened; on closing it raises ProjectClosing, informs the
 * state manager and only then disposes the services. Opening twice, or closing with nothing open,
 * throws. Disposal closes a still open project through AbsoluteCloseProjectIfAny.
 */
using System;
using System.Globalization;
using System.Reflection;
using log4net;
using EvraRen.Domain;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
    public abstract class UiProjectLifetimeManagerBase : SingleDisposeThreadInstanceObject, IUiProjectLifetimeManager, IDomainProjectLifetimeEventListener,IUiProjectLifetimeEventProvider
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType!);

        private readonly UiStateManager _uiStateManager;

        private readonly ProjectUiServices.Factory _projectServicesFactory;

        protected UiProjectLifetimeManagerBase(IMessageReporter messageReporter, UiStateManager uiStateManager, ProjectUiServices.Factory projectServicesFactory) : base(ThreadAccessCheckerMode.UiThread)
        {
            MessageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));
            _uiStateManager = uiStateManager ?? throw new ArgumentNullException(nameof(uiStateManager));
            this._projectServicesFactory = projectServicesFactory ?? throw new ArgumentNullException(nameof(projectServicesFactory));
        }

        /// <summary>
        /// Opened services
        /// </summary>
        public ProjectUiServices ProjectUiServices
        { get; private set; }

        protected IMessageReporter MessageReporter { get; }

        public event EventHandler<ProjectLifetimeEventArgs> ProjectOpened;

        public event EventHandler<ProjectLifetimeEventArgs> ProjectClosing;

        /// <summary>
        /// Services are created before the state manager and ProjectOpened handlers run, so both
        /// can use them.
        /// </summary>
        void IDomainProjectLifetimeEventListener.OnProjectOpened(ProjectDomainServices projectDomainServices)
        {
            if (ProjectUiServices != null)
            {
                throw new InvalidOperationException("Project must be closed first.");
            }

            this.ProjectUiServices = this._projectServicesFactory.Create(projectDomainServices);
            ((IDomainProjectLifetimeEventListener)_uiStateManager).OnProjectOpened(projectDomainServices);
            this.OnProjectOpened();
        }

        /// <summary>
        /// ProjectClosing handlers run first, while ProjectUiServices is still set and not yet
        /// disposed.
        /// </summary>
        void IDomainProjectLifetimeEventListener.OnProjectClosing(ProjectDomainServices projectDomainServices)
        {
            if (ProjectUiServices == null)
            {
                throw new InvalidOperationException("Project must be opened first.");
            }

            this.OnProjectClosing();

            // This sends "Project closing" to the UiState manager before we dispose ProjectUiServices.
            ((IDomainProjectLifetimeEventListener)_uiStateManager).OnProjectClosing(projectDomainServices);

            ProjectUiServices?.Dispose();
            // Cleared after disposal so a later open passes the check at the start of
            // OnProjectOpened.
            ProjectUiServices = null;
        }

        private void OnProjectOpened()
        {
            ProjectOpened?.Invoke(this, new ProjectLifetimeEventArgs(this.ProjectUiServices));
        }

        private void OnProjectClosing()
        {
            ProjectClosing?.Invoke(this, new ProjectLifetimeEventArgs(this.ProjectUiServices));
        }

        /// <summary>
        /// A project still open at disposal is closed by the derived class.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            if (ProjectUiServices != null)
            {
                AbsoluteCloseProjectIfAny();
            }
        }

        /// <summary>
        /// Closes the project if necessary
        /// </summary>
        public abstract void AbsoluteCloseProjectIfAny();

        /// <summary>
        /// Opens an existing project
        /// </summary>
        public abstract bool LoadExistingProject(string path, bool reportSilent = false);

        /// <summary>
        /// Logs the error every time; reportSilent suppresses only the warning shown to the user,
        /// while the silent info report is always sent.
        /// </summary>
        public void ReportNonFatalProjectLoadError(string projectPath, Exception ex, string message, bool reportSilent)
        {
            Log.Error(message, ex);

            if (!reportSilent)
            {
                this.MessageReporter.ReportWarning(
                    String.Format(PresenterBaseStrings.failedToLoadProjectStr, projectPath)
                    + Environment.NewLine + Environment.NewLine + message, null);
            }

            // The message is also formatted with the invariant-culture resource, giving a
            // culture-independent copy; a missing resource yields an empty format and so an empty
            // string.
            string invariantResourceKey = PresenterBaseStrings.ResourceManager.GetString("failedToLoadProjectStr", CultureInfo.InvariantCulture) ?? string.Empty;

            this.MessageReporter.ReportInfoSilent(String.Format(PresenterBaseStrings.failedToLoadProjectStr, projectPath),
                String.Format(invariantResourceKey, projectPath));
        }
    }
}
