using System;
using System.Globalization;
using log4net;
using System.Reflection;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services
{
    public abstract class LiveUiProjectManagerBase : UiProjectLifetimeManagerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType!);

        protected readonly IViewFactory ViewFactory;

        protected LiveUiProjectManagerBase(
            IMessageReporter msgReporter,
            IViewFactory viewFactory,
            IReadOnlyDomainProjectManager projectManager,
            UiStateManager uiStateManager,
            ProjectUiServices.Factory projectServicesFactory) : base(msgReporter, uiStateManager, projectServicesFactory)
        {
            ViewFactory = viewFactory ?? throw new ArgumentNullException(nameof(viewFactory));
            ReadOnlyProjectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
            
        }

        protected IReadOnlyDomainProjectManager ReadOnlyProjectManager { get; }


        protected ProjectStorage? ProjectStorage => this.ProjectUiServices?.ProjectStorage;

        protected UiTestManager? TestManager => this.ProjectUiServices?.TestManager;

        protected ShownFramesManager? ShownFramesManager => this.ProjectUiServices?.ShownFramesManager;


        /// <summary>
        /// Logs the error, shows a warning unless silent, and always records an info entry with
        /// both the localized text and the invariant-culture text.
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

            // The invariant-culture text keeps the recorded message readable regardless of the UI
            // language; when it cannot be found, an empty string is used.
            string invariantResourceKey = PresenterBaseStrings.ResourceManager.GetString("failedToLoadProjectStr", CultureInfo.InvariantCulture) ?? string.Empty;

            this.MessageReporter.ReportInfoSilent(String.Format(PresenterBaseStrings.failedToLoadProjectStr, projectPath),
                String.Format(invariantResourceKey, projectPath));
        }
    }
}
