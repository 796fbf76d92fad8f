/*
 * Extends the project lifetime base with a view factory and a read-only domain project manager,
 * both required at construction. Its shortcut properties reach the storage, test manager and
 * shown-frames manager of the opened project's UI services, and return null while no project is
 * open.
 */
using System;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services
{
    public abstract class LiveUiProjectManagerBase : UiProjectLifetimeManagerBase
    {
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

        /// <summary>
        /// Set once in the constructor from a non-null argument, so it is never null afterwards.
        /// </summary>
        protected IReadOnlyDomainProjectManager ReadOnlyProjectManager { get; }


        protected ProjectStorage? ProjectStorage => this.ProjectUiServices?.ProjectStorage;

        protected UiTestManager? TestManager => this.ProjectUiServices?.TestManager;

        protected ShownFramesManager? ShownFramesManager => this.ProjectUiServices?.ShownFramesManager;
    }
}
