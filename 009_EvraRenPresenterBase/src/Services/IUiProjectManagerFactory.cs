/*
 * Builds the UI project lifetime manager from the reporter, the view factory, the domain project
 * manager, the UI state manager and a ProjectUiServices factory.
 */
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services
{
    public interface IUiProjectManagerFactory
    {
        UiProjectLifetimeManagerBase Create(IMessageReporter messageReporter, IViewFactory viewFactory, DomainProjectManager domainProjectManager, UiStateManager uisStateManager, ProjectUiServices.Factory factory);
    }
}
