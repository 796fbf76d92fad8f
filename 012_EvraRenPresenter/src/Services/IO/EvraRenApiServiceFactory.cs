/*
 * Creates the API servers after rejecting null dependencies. CreateApiServer returns an
 * EvraRenApiServer and CreateApiMobileServer an EvraRenApiMobileServer, and each passes its
 * arguments through unchanged; comNotTcp and serviceId are not checked.
 */
using System;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Services.IO
{
    public class EvraRenApiServiceFactory : IApiServerFactory
    {
        public ApiServer CreateApiServer(bool comNotTcp, int serviceId, ApiServiceParameters apiServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager)
        {
            // The null checks run here because the server constructors cast projectManager, and a
            // null would pass that cast and leave the server without a manager. The parameters,
            // reporter, project manager and UI state manager are checked in the same order in both
            // methods.
            if (apiServiceParameters == null)
            {
                throw new ArgumentNullException(nameof(apiServiceParameters));
            }

            if (messageReporter == null)
            {
                throw new ArgumentNullException(nameof(messageReporter));
            }

            if (projectManager == null)
            {
                throw new ArgumentNullException(nameof(projectManager));
            }

            if (uiStateManager == null)
            {
                throw new ArgumentNullException(nameof(uiStateManager));
            }

            // projectManager must also be an EvraRenUiProjectManager, or the server constructor
            // throws InvalidCastException.
            return new EvraRenApiServer(comNotTcp, serviceId, apiServiceParameters, messageReporter, projectManager, uiStateManager);
        }

        public ApiServer CreateApiMobileServer(bool comNotTcp, int serviceId, ApiMobileServiceParameters apiMobileServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager)
        {
            if (apiMobileServiceParameters == null)
            {
                throw new ArgumentNullException(nameof(apiMobileServiceParameters));
            }

            if (messageReporter == null)
            {
                throw new ArgumentNullException(nameof(messageReporter));
            }

            if (projectManager == null)
            {
                throw new ArgumentNullException(nameof(projectManager));
            }

            if (uiStateManager == null)
            {
                throw new ArgumentNullException(nameof(uiStateManager));
            }

            // The mobile server's constructor performs the same cast on projectManager.
            return new EvraRenApiMobileServer(comNotTcp, serviceId, apiMobileServiceParameters, messageReporter, projectManager, uiStateManager);
        }
    }
}
