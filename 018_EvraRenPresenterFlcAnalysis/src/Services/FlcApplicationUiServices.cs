/*
 * Builds and owns the application-wide services for the analysis UI. These are the view factory
 * and message reporter passed in, domain services created from the system settings, a heartbeat
 * provider and the UI project manager. A single UiStateManager is shared by the project services
 * factory and the UI project manager. The UI manager is registered as a listener on the domain
 * project manager, so domain project events reach it. Disposal tears these down in the reverse
 * order of their dependencies.
 */
using System;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.FlcAnalysis.Services
{
    public class FlcApplicationUiServices : SingleDisposeThreadInstanceObject, IApplicationUiServices
    {
        private readonly ApplicationDomainServices _appDomainServices;
        private readonly HeartBeatProvider _heartBeatProvider;

        public FlcApplicationUiServices(IViewFactory viewFactory, IMessageReporter messageReporter)
            : base(ThreadAccessCheckerMode.Disabled)
        {
            ViewFactory = viewFactory ?? throw new ArgumentNullException(nameof(viewFactory));
            MessageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));

            var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            _appDomainServices = new ApplicationDomainServices(
                null, new DeferredErrorLogger(), systemSettings,
                ChronosCameraConfigurationViewTools.GenerateShowChronosCameraConfigurationMethod(viewFactory));

            // A factory is passed rather than a timer, which leaves it to the provider to decide
            // when UiHeartBeatTimer instances are created.
            _heartBeatProvider = new HeartBeatProvider(() => new UiHeartBeatTimer());

            var stateManager = new UiStateManager();
            var projServicesFactory =
                new ProjectUiServices.Factory(messageReporter, _heartBeatProvider, stateManager);

           UiProjectManager = new FlcAnalysisUiProjectManager(
                    messageReporter, _appDomainServices.ProjectManager, stateManager, projServicesFactory);

            _appDomainServices.ProjectManager.RegisterListener(UiProjectManager);
        }

        public IViewFactory ViewFactory { get; }
        public IMessageReporter MessageReporter { get; }

        UiProjectLifetimeManagerBase IApplicationUiServices.ProjectManager => UiProjectManager;
        public FlcAnalysisUiProjectManager UiProjectManager { get; }

        protected override void DisposeManagedResources()
        {
            // The UI manager is disposed first because it wraps the domain project manager, which
            // is disposed last with the domain services.
            UiProjectManager.Dispose();
            _heartBeatProvider.Dispose();
            _appDomainServices.Dispose();
        }
    }
}
