/*
 * Builds ApiServer instances for the plain API service and for the mobile API service. The two
 * methods check the same four references and differ only in the parameter type they pass to the
 * ApiServer constructor.
 */
using System;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services.IO {
  public class ApiServerFactory : IApiServerFactory {
    /// <summary>
    /// Throws ArgumentNullException for a null parameters object, reporter, project manager or UI
    /// state manager. The transport flag and service id are passed through unchecked.
    /// </summary>
    public ApiServer CreateApiServer(bool comNotTcp, int serviceId, ApiServiceParameters apiServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager) {
      if (apiServiceParameters == null) {
        throw new System.ArgumentNullException(nameof(apiServiceParameters));
      }
      if (messageReporter == null) {
        throw new System.ArgumentNullException(nameof(messageReporter));
      }
      if (projectManager == null) {
        throw new System.ArgumentNullException(nameof(projectManager));
      }
      if (uiStateManager == null) {
        throw new System.ArgumentNullException(nameof(uiStateManager));
      }

      return new ApiServer(comNotTcp, serviceId, apiServiceParameters, messageReporter, projectManager, uiStateManager);
    }

    /// <summary>
    /// Uses the same checks and the same ApiServer constructor as CreateApiServer, but is given
    /// mobile service parameters; ApiMobileService calls this one.
    /// </summary>
    public ApiServer CreateApiMobileServer(bool comNotTcp, int serviceId, ApiMobileServiceParameters apiMobileServiceParameters, IMessageReporter messageReporter, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager) {
      if (apiMobileServiceParameters == null) {
        throw new System.ArgumentNullException(nameof(apiMobileServiceParameters));
      }
      if (messageReporter == null) {
        throw new System.ArgumentNullException(nameof(messageReporter));
      }
      if (projectManager == null) {
        throw new System.ArgumentNullException(nameof(projectManager));
      }
      if (uiStateManager == null) {
        throw new System.ArgumentNullException(nameof(uiStateManager));
      }

      return new ApiServer(comNotTcp, serviceId, apiMobileServiceParameters, messageReporter, projectManager, uiStateManager);
    }
  }
}
