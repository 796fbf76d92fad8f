/*
 * Mobile variant of the API server. It forwards every constructor argument to ApiServer, reports
 * full functionality and overrides no command handler of its own.
 */
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Services.IO
{
    public class EvraRenApiMobileServer : ApiServer
    {
        readonly EvraRenUiProjectManager _projectManager;

        public EvraRenApiMobileServer(bool comNotTcp, int serviceId, ApiMobileServiceParameters apiMobileServiceParameters, IMessageReporter messageReporter,
            UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager) : base(comNotTcp, serviceId, apiMobileServiceParameters, messageReporter, projectManager,
            uiStateManager)
        {
            // The cast throws InvalidCastException unless the manager passed in is an
            // EvraRenUiProjectManager.
            _projectManager = (EvraRenUiProjectManager)projectManager;
        }

        protected override bool IsProgramWithLimitedFunctionality => false;
    }
}
