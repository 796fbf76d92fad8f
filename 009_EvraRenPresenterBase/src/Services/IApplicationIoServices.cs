/*
 * Application services extended with the I/O service manager.
 */
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
    public interface IApplicationIoServices : IApplicationUiServices, ISingleObject
    {
        IIoServiceManager IoServiceManager { get; }
    }
}
