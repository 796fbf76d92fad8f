using InputOutputHelper;
using EvraRen.Domain.DataTypes.IO;

namespace EvraRen.Presenter.Base.Services.IO
{
    /// <summary>
    /// Service manager cannot be implemented in UI project since it requires certain
    /// services owned by the common domain.
    /// </summary>
    public interface IIoServiceManager : IIoServiceStorage
    {
        /// <summary>
        /// These flags report whether an API, API adapter or API mobile service is already present.
        /// </summary>
        bool IsApiServiceAlreadyPresent { get; }

        bool IsApiAdapterServiceAlreadyPresent { get; }

        bool IsApiMobileServiceAlreadyPresent { get; }


        /// <summary>
        /// Returns the service created from the given parameters.
        /// </summary>
        IService AddService(ServiceParametersBase serviceParameters);

        void DeleteService(IService service);

        /// <summary>
        /// Uniqueness checks for device and service parameters, to run before AddService.
        /// </summary>
        bool CheckDeviceParametersUniqueness(ComDataParameters deviceParameters);

        bool CheckServiceParametersUniqueness(ServiceParametersBase serviceParameters);
    }
}
