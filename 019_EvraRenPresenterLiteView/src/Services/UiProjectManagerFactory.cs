/*
 * Creates the LiteView project manager for the shared application services after checking each
 * argument for null. A null argument throws ArgumentNullException naming that argument, so the
 * manager is never built with a missing dependency. The result is always a
 * LiteViewUiProjectManager, the type that LiteViewApplicationUiServices.ProjectManager casts back
 * to.
 */
using System;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using LiteView = EvraRen.Presenter.LiteView;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Presenter.Base;


namespace EvraRen.Presenter.LiteView.Services
{
    public class UiProjectManagerFactory : IUiProjectManagerFactory
    {
        public UiProjectLifetimeManagerBase Create(
            IMessageReporter messageReporter, IViewFactory viewFactory, DomainProjectManager domainProjectManager,
            UiStateManager uisStateManager, ProjectUiServices.Factory factory)
        {
            if (messageReporter == null) throw new ArgumentNullException(nameof(messageReporter));
            if (viewFactory == null) throw new ArgumentNullException(nameof(viewFactory));
            if (domainProjectManager == null) throw new ArgumentNullException(nameof(domainProjectManager));
            if (uisStateManager == null) throw new ArgumentNullException(nameof(uisStateManager));
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            
            return new LiteViewUiProjectManager(messageReporter, viewFactory, domainProjectManager, uisStateManager, factory);
        }
    }
}
