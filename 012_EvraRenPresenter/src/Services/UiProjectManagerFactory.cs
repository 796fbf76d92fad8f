/*
 * Builds the UI project lifetime manager as an EvraRenUiProjectManager, first throwing
 * ArgumentNullException for the first of its five dependencies that is null.
 */
using System;
using EvraRen.Domain.Workflow;
using static EvraRen.Presenter.Base.ProjectUiServices;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Services
{
    public class UiProjectManagerFactory : IUiProjectManagerFactory
    {
        public UiProjectLifetimeManagerBase Create(IMessageReporter messageReporter, IViewFactory viewFactory, DomainProjectManager domainProjectManager, UiStateManager uisStateManager, Factory factory)
        {
            if (messageReporter == null)
            {
                throw new ArgumentNullException(nameof(messageReporter));
            }

            if (viewFactory == null)
            {
                throw new ArgumentNullException(nameof(viewFactory));
            }

            if (domainProjectManager == null)
            {
                throw new ArgumentNullException(nameof(domainProjectManager));
            }

            if (uisStateManager == null)
            {
                throw new ArgumentNullException(nameof(uisStateManager));
            }

            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }


            // The manager is returned as the base type, but the API server constructors cast their
            // project manager back to EvraRenUiProjectManager, so this concrete type is the one
            // they expect.
            return new EvraRenUiProjectManager(messageReporter, viewFactory, domainProjectManager, uisStateManager, factory);
        }
    }
}
