/*
 * Creates API servers for the standard and the mobile API service. Both take the comNotTcp flag, a
 * service id, their own parameters, the message reporter, the project manager and the UI state
 * manager.
 */
using InputOutputHelper;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services.IO
{
    public interface IApiServerFactory
    {
        ApiServer CreateApiServer(bool comNotTcp, int serviceId, ApiServiceParameters apiServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager);

        ApiServer CreateApiMobileServer(bool comNotTcp, int serviceId, ApiMobileServiceParameters apiMobileServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager);
    }
}
